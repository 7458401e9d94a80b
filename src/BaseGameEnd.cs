/*
 * Shared end-of-race behaviour for the offline and online race end services, each of which
 * implements GameEnd by combining the protected helpers here. Those helpers switch the visible
 * buttons from play to finish and move the scene's GameProgressionService to the GameEnd state.
 * They also show the goal banner text, spawn two confetti objects and play a crowd sound once.
 * None of the helpers depends on another having run first, so subclasses can call them in any
 * order.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Photon.Pun;

/// <summary>
/// ゲーム終了時のUIと紙吹雪を生成し終了のAnimationを再生する機能
/// </summary>
public abstract class BaseGameEndDomainService : MonoBehaviourPunCallbacks
{
    [SerializeField] Button TitleButton;

    [SerializeField] Button RestartButton;
    
    [SerializeField] Button EndButton;
    
    [SerializeField] Button NextButton;
    
    [SerializeField] Button PushButton; 

    [SerializeField] GameObject Clacker_Prefab;
    
    [SerializeField] GameObject GoalDisplay;
    
    [SerializeField] TextMeshProUGUI text_Goal;
    
    [SerializeField] AudioSource audioSource;
    
    [SerializeField] AudioClip Audience_SE;
    
    private GameProgressionService progressionService;

    /// <summary>
    /// Two slots, one per confetti launcher; Generation_PaperClacker fills them by index, so this
    /// length must not exceed the lengths of Clacker_Point and ClackerEulerAngles.
    /// </summary>
    private Paper_Clacker[] paper_Clacker = new Paper_Clacker[2];

    /// <summary>
    /// Paired by index with ClackerEulerAngles: slot 0 uses the first position and the first
    /// rotation, slot 1 the second of each.
    /// </summary>
    private readonly Vector3[] Clacker_Point = new Vector3[] { new Vector3(-80.3f, 47.4f, -74.6f), new Vector3(50.8f, 47.4f, -74.6f) };

    private readonly Vector3[] ClackerEulerAngles = new Vector3[] { new Vector3(0, -268f, -20f), new Vector3(0, -480f, -37f) };
    
    /// <summary>
    /// ゲーム終了
    /// </summary>
    public abstract void GameEnd();

    /// <summary>
    /// 進型ステータスをゲーム終了へ設定
    /// </summary>
    protected void Set_GameEnd()
    {
        // The service is searched for each time the end sequence runs rather than in Start, and
        // the found reference is then kept in the field.
        this.progressionService = FindObjectOfType<GameProgressionService>();
        this.progressionService.Set_Progression(ProgressionType.GameEnd);
    }
    
    /// <summary>
    /// ゲーム終了時のボタンを表示
    /// </summary>
    protected void Display_EndButtons()
    {
        // Only the title and end buttons are shown here; the next-stage button has its own helper
        // because the offline service shows it only under a condition.
        foreach (Button button in new Button[] { this.TitleButton, this.EndButton })
        {
            button.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// ゲーム終了時のボタンを表示
    /// </summary>
    protected void Display_NextButton()
    {
        this.NextButton.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// プッシュボタンの表示を非表示にする
    /// </summary>
    protected void NoDisplay_PushButton()
    {
        this.PushButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// 紙吹雪生成
    /// </summary>
    protected void Generation_PaperClacker()
    {
        for (int i = 0; i < this.paper_Clacker.Length; i++)
        {
            // Each record bundles the shared prefab with the position and Euler rotation taken
            // from the same index.
            this.paper_Clacker[i] = new Paper_Clacker(Clacker_Prefab, Clacker_Point[i], ClackerEulerAngles[i]);
        }

        foreach (var Clacker in this.paper_Clacker)
        {
            // Each call creates a new pair of scene objects; the records are overwritten on every
            // call, and nothing here removes confetti from an earlier call.
            Instantiate(Clacker.Clacker_Object, Clacker.GenerationPoint, Quaternion.Euler(Clacker.EulerAngles));
        }
    }
    
    /// <summary>
    /// ゴールについた時のテキストを表示
    /// </summary>
    protected void Set_GoalText(string goaltext_str)
    {
        // The banner object is activated before its text is set, and the string may carry
        // TextMeshPro rich-text tags, such as the color tags the race services pass.
        this.GoalDisplay.SetActive(true);
        this.text_Goal.text = goaltext_str;
    }

    /// <summary>
    /// 擬似観客の歓声再生
    /// </summary>
    protected void Play_Audience()
    {
        // PlayOneShot lets the cheer overlap any clip already playing on the same source.
        this.audioSource.PlayOneShot(Audience_SE);
    }
}

/// <summary>
/// 紙吹雪
/// </summary>
public class Paper_Clacker
{
    /// <summary>
    /// Immutable description of one confetti spawn: which prefab, where, and at what rotation given
    /// in degrees.
    /// </summary>
    public Paper_Clacker(GameObject clacker, Vector3 generation_pos, Vector3 euler_angles)
    {
        this.Clacker_Object = clacker;
        this.GenerationPoint = generation_pos;
        this.EulerAngles = euler_angles;
    }

    public GameObject Clacker_Object { get; }

    public Vector3 GenerationPoint { get; }

    public Vector3 EulerAngles { get; }
}
