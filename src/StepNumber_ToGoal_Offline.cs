/*
 * Offline step picker that starts from Default_Step (20 unless set) and changes it locally through
 * StepNumber's bounded TryUp and TryDown. On the next scene change it copies the chosen count to
 * the StepNumber_ToGoal_Offline found at that time, if the new scene is "Game", and then
 * unsubscribes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StepNumber_ToGoal_Offline : BaseStepNumber_ToGoal
{
    private int default_step = 20;

    public int Default_Step { get => default_step; set => default_step = value; }

    protected override void Setup_StepNumber()
    {
        // Online play is handled by StepNumber_ToGoal_Online instead.
        if (TitleUI.network != "Offline")
        {
            return;
        }

        StepNumber = new StepNumber(default_step);
        stepDisplay.DisplayUpdate(StepNumber.Value.ToString());

        // シーンチェンジのイベントにセッティング
        SceneManager.activeSceneChanged += ActiveSceneChanged;
    }

    public override void Up()
    {
        StepNumber = StepNumber.TryUp();
        stepDisplay.DisplayUpdate(StepNumber.Value.ToString());
    }

    public override void Down()
    {
        StepNumber = StepNumber.TryDown();
        stepDisplay.DisplayUpdate(StepNumber.Value.ToString());
    }

    /// <summary>
    /// シーン移行の際
    /// </summary>
    private void ActiveSceneChanged(Scene this_scene, Scene next_scene)
    {
        // 次のシーンがゲームだったら、設定したステップ数をデフォルト値に
        if (next_scene.name == "Game")
        {
            FindObjectOfType<StepNumber_ToGoal_Offline>().Default_Step = StepNumber.Value;
        }

        // イベントの設定は消しておく
        SceneManager.activeSceneChanged -= ActiveSceneChanged;
    }
}
