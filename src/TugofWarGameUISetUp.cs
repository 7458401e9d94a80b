/*
 * Tug-of-war version of the game UI setup. It hides the start and countdown canvases and enables
 * the push button. Unlike the race setup, it does not activate the button object or start mouse
 * movement.
 */
using UnityEngine;
using UnityEngine.UI;

public class TugofWarGameUISetUp : MonoBehaviour, GameUISetUp
{
    // ゲームスタートUIキャンバス
    [SerializeField]
    private Canvas canvas_StartUI;

    // カウントダウンUIキャンパス
    [SerializeField]
    private Canvas canvas_Countdown;

    // プッシュボタン
    [SerializeField]
    private Button pushButton;

    // 綱引きゲームのUIのセットアップ
    public void SetUp()
    {
        canvas_StartUI.enabled = false;
        canvas_Countdown.enabled = false;

        pushButton.interactable = true;
    }
}
