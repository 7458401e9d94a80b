/*
 * Ends an offline race against the CPU and shows who won; whichever side finishes first calls
 * GameEnd and then Set_WinnerPlayer.
 */
using UnityEngine;

public class RaceGameEndService_Offline : BaseGameEndDomainService
{
    private const string winner_String = "<color=#FFFF00>You Win</color>";

    private const string loser_String = "<color=#007FFF>You Lose</color>";

    public override void GameEnd()
    {
        this.Display_EndButtons();
        // At Strength 4, the highest value the CPU range arrays allow, the next button stays
        // hidden, and UI_GameEnd skips its countdown as well.
        if (CPUCon.Strength < 4) this.Display_NextButton();
        this.NoDisplay_PushButton();
        this.Set_GameEnd();

        FindObjectOfType<UI_GameEnd>().CountDownStart_NextStage();
    }

    /// <summary>
    /// 一位のプレイヤーの表示
    /// </summary>
    /// <param name="playerType"></param>
    public void Set_WinnerPlayer(PlayerType playerType)
    {
        switch (playerType)
        {
            case PlayerType.Player:
                {
                    this.Set_GoalText(winner_String);

                    this.Generation_PaperClacker();

                    this.Play_Audience();

                    break;
                }

            // A CPU win only shows the losing text, with no confetti or cheer.
            case PlayerType.CPU:
                {
                    this.Set_GoalText(loser_String);

                    break;
                }
        }
    }
}
