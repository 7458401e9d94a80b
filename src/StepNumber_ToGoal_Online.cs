/*
 * Online step picker backed by the "StepsToGoal" room property. Up and Down only change the room
 * property. The shown value is rebuilt in OnRoomPropertiesUpdate, so every client, including the
 * one that pressed, updates through the same path. Setup reads the current room value, or 20 if it
 * is unset.
 */
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

public class StepNumber_ToGoal_Online : BaseStepNumber_ToGoal
{
    protected override void Setup_StepNumber()
    {
        if (TitleUI.network != "Online")
        {
            return;
        }
        this.StepNumber = new StepNumber(RoomPropaty_StepsToGoal.Value);
        stepDisplay.DisplayUpdate(stepNumber.Value.ToString());
    }

    public override void Up()
    {
        RoomPropaty_StepsToGoal.Add_StepCount();
    }

    public override void Down()
    {
        RoomPropaty_StepsToGoal.Deduct_StepCount();
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged)
    {
        foreach (var key in propertiesThatChanged.Keys)
        {
            // Changes to other room keys are ignored.
            if (key as string != RoomPropaty_StepsToGoal.PropatyKey)
            {
                continue;
            }

            Debug.Log("プロパティ更新");
            // The cast requires the synced value to be an int, as RoomPropaty_StepsToGoal writes
            // it.
            this.StepNumber = new StepNumber((int)propertiesThatChanged[key]);
            stepDisplay.DisplayUpdate(StepNumber.Value.ToString());
        }
    }
}
