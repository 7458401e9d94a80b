/*
 * Shows the time limit stored in the Photon room property: Up and Down only write a new value to
 * the room, and the local copy and display change when OnRoomPropertiesUpdate reports that key.
 */
using ExitGames.Client.Photon;

public class LimitTimeController_Online : BaseLimitTimeController {

    protected override void Setup() {
        if (TitleUI.network != "Online") {
            return;
        }
        this.limitTime = new LimitTime(RoomPropaty_LimitTime.Value);
        limittimeDisplay.DisplayUpdate(this.limitTime.Value.ToString());
    }

    public override void Up() {
        RoomPropaty_LimitTime.Add();
    }

    public override void Down() {
        RoomPropaty_LimitTime.Down();
    }

    public override void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) {
        foreach (object key in propertiesThatChanged.Keys) {
            // Only the limit key triggers a redraw, and the value is read again from the room.
            if (key as string == RoomPropaty_LimitTime.PropatyKey) {
                this.limitTime = new LimitTime(RoomPropaty_LimitTime.Value);
                limittimeDisplay.DisplayUpdate(this.limitTime.Value.ToString());
            }
        }
    }
}
