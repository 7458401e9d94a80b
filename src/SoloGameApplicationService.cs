/*
 * Sequences the solo game's phases by calling scene objects it finds by type. GameStart creates
 * the characters, hides the start canvas, starts the match timer, switches to battle music and
 * enables eye-tracking and mouse input, and only then sets IsGameStart. GameFinish starts the
 * score count-up coroutine, stops the player and every NPC from throwing, and plays end music.
 * GameEnd passes the scores to the result display, plays effects, and shows the winning team and
 * the end buttons.
 */
using ThrowingBall;
using UnityEngine;
using MouseMove;

public class SoloGameApplicationService : MonoBehaviour
{
    public bool IsGameStart { get; private set; }

    public void GameStart()
    {
        //キャラクターを生成
        CharacterFactry_Solo characterFactoryClass = FindObjectOfType<CharacterFactry_Solo>();
        characterFactoryClass.Create();
        
        //スタートボタンのキャンバスを無効化
        FindObjectOfType<SoloGame_StartUI>().Canvas_Inactive();

        //試合時間を始める
        FindObjectOfType<TimeCounter_Solo>().Setup();

        //BGM
        FindObjectOfType<BGMController>().SetBattleBGM();

        //視線ボタンを有効化
        FindObjectOfType<EyeTrackingButton_Solo>().Setup();

        //マウス入力を有効化
        FindObjectOfType<SoloGame_MouseMoveInputManager>().Setup();

        IsGameStart = true;
    }

    public void GameFinish()
    {
        //カウント表示を開始
        StartCoroutine(FindObjectOfType<ScoreManager_Solo>().ResultPoint_Output());

        //キャラクターを投げられない状態にする
        FindObjectOfType<Character_Solo>().IsThrowing = false;

        //NPCを投げられない状態にする
        NPCController_Solo[] npcs = FindObjectsOfType<NPCController_Solo>();
        foreach (NPCController_Solo npc in npcs)
            npc.IsThrowing = false;

        //演出-BGM
        FindObjectOfType<BGMController>().SetGameEndBGM();
    }

    public void GameEnd(TeamType win_team)
    {
        ScoreManager_Solo scoreManager = FindObjectOfType<ScoreManager_Solo>();

        //スコア情報をResultUIに渡す。
        SoloResultDisplayController result = FindObjectOfType<SoloResultDisplayController>();
        result.SetUp(scoreManager.ScoreArray);

        //演出-クラッカー
        CrackerController crackerController = FindObjectOfType<CrackerController>();
        crackerController.Play();

        //結果UIを有効化(TeamUIなど)
        UIController uIController = FindObjectOfType<UIController>();
        uIController.SetActive_GameEnd_SystemButton(true);
        uIController.Winner_Display(win_team);

        // The coroutine runs on this component, so it continues only while this object stays
        // active.
        StartCoroutine(FindObjectOfType<Celebration_Audio>().Play());
    }
}
