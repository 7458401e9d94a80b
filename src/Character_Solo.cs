/*
 * Drives the local player's character in the solo game. On start it faces the scoring box, hands
 * its team to the throw component, swaps the scene's main camera for the character's own camera,
 * and shows the nickname. Each frame it turns the name label toward the active camera. When Space,
 * the joystick button or the left mouse button is pressed, it attempts a throw. A throw is skipped
 * once IsThrowing is false; otherwise it throws with a random value, records the push in the score
 * manager and updates the count label.
 */
using TMPro;

using UnityEngine;
using UnityEngine.UI;

using ThrowingBall;

public class Character_Solo : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text_NickName;
    [SerializeField] private TextMeshProUGUI text_CountText;

    private GameObject Box;

    private ThisCharacterPropaty characterPropaty;
    private BallThrow ballThrow;

    /// <summary>
    /// Only writable from outside; SoloGameApplicationService.GameFinish sets it to false to stop
    /// further throws.
    /// </summary>
    public bool IsThrowing { private get; set; } = true;

    /// <summary>
    /// Bounds for the Random.Range call in ThrowingMethod, so each throw's first argument falls
    /// between 175 and 225.
    /// </summary>
    private const float X_MaxValue = 225f, X_MinValue = 175f;
    private Camera character_Camera;

    private ScoreManager_Solo scoreManager;
    private int PushCount = 0;

    private void Start()
    {
        scoreManager = FindObjectOfType<ScoreManager_Solo>();
        Box = FindObjectOfType<Scorer_Solo>().transform.parent.gameObject;

        gameObject.transform.LookAt(Box.transform);

        characterPropaty = GetComponent<ThisCharacterPropaty>();
        ballThrow = GetComponent<BallThrow>();
        ballThrow.SetUp(characterPropaty.This_Team);

        Camera.main.gameObject.SetActive(false);    //Mainのカメラを消す

        //カメラを見つける為にタグを上書き
        character_Camera = GetComponentInChildren<Camera>();
        // Camera.main looks cameras up by this tag, so once the old main camera is deactivated,
        // Update's LookAt targets this character camera.
        character_Camera.tag = "MainCamera";

        //タグを上書きしてEyeTrackingの為にワールドカメラをプレイヤーのカメラに変更
        GameObject.FindGameObjectWithTag("EyeTrackButtonCanvas").GetComponent<Canvas>().worldCamera = character_Camera;

        //名前の表示
        text_NickName.text = NickName.Get_Value();
        text_NickName.color = Color.yellow;
        // Mirrors both labels on X; their shared parent is turned toward the camera every frame in
        // Update.
        text_NickName.transform.localScale = new Vector3(-1, 1, 1);
        text_CountText.transform.localScale = new Vector3(-1, 1, 1);
    }

    private void Update()
    {
        text_NickName.transform.parent.LookAt(Camera.main.transform);

        if (!InputButton())
            return;
        ThrowingMethod();
    }

    public void ThrowingMethod()
    {
        if (!IsThrowing)   //投げるか判定
            return;

        ballThrow.Throw_Offline(Random.Range(X_MinValue, X_MaxValue), characterPropaty.This_Team, characterPropaty.MemberID);
        scoreManager.AddPushCount(1, characterPropaty.MemberID, characterPropaty.This_Team);
        // Local tally shown beside the name, e.g. the third throw sets the label to "(3)".
        PushCount++;

        text_CountText.text = string.Format("({0})", PushCount);
    }
    
    private bool InputButton()
    {
        if (Input.GetKeyDown(KeyCode.Space)) return true;
        if (Input.GetButtonDown("Joystick")) return true;
        if (Input.GetMouseButtonDown(0)) return true;
        return false;
    }
}
