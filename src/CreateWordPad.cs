/*
 * Builds the on-screen name keyboard once, when the object starts. For each of the 27 entries in
 * the two character arrays it makes a key from the prefab, gives that key its lowercase and
 * uppercase character, places it on one of three staggered rows, and adds it to the shared
 * PlayerNameManager.WordPadList. It then adds a LeftArrow key, an UpArrow key and an Enter key.
 * These three are placed using the same row constants but are kept out of that list. The two
 * arrays are paired by index, so they must keep the same length and order.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateWordPad : MonoBehaviour
{
    [SerializeField]private GameObject wordPadParent;
    [SerializeField]private GameObject wordPad;
    [SerializeField]private GameObject spetialPad;
    [SerializeField]private GameObject enterPad;
    [SerializeField]private Sprite upArrowImage;
    [SerializeField]private Sprite leftArrowImage;
    [SerializeField]private Sprite enterArrowImage;

    /// <summary>
    /// Entries fill the rows in order: indices 0-9 go to row one, 10-18 to row two and 19-26 to row
    /// three (10 + 9 + 8 = 27).
    /// </summary>
    private string[] firstWords = {
        "q","w","e","r","t","y","u","i","o","p"
        ,"a","s","d","f","g","h","j","k","l","z","x","c",
        "v","b","n","m","."};
    private string[] secondWords = {
        "Q","W","E","R","T","Y","U","I","O","P"
        ,"A","S","D","F","G","H","J","K","L","Z","X","C",
        "V","B","N","M","-"};

    //キーボードの配置
    private const float START_FX  = -310f;
    /// <summary>
    /// Each row starts further right than the one above it (-310, -280, -240), which gives the
    /// staggered keyboard look.
    /// </summary>
    private const float START_SX  = -280f;
    private const float START_TX  = -240f;
    private const float SPACE_X   = 60f;
    private const float START_Y   = -20f;
    /// <summary>
    /// Negative, so each later row sits lower. Row two is at y = -90 and row three at y = -160.
    /// </summary>
    private const float SPACE_Y   = -70;
    private const int FIRSTLINE = 10;
    private const int SECONDLINE = 9;
    private const int THIRDLINE = 8;

    void Start()
    {
        CreateKeyBoard();
    }

    void Update()
    {

    }

    //キーボード配置の管理
    void CreateKeyBoard()
    {
        for (int i = 0; i < firstWords.Length; i++)
        {
            // ワードパネル生成(firstWords.Lengthの数)
            GameObject panel = Instantiate(wordPad, Vector3.zero, Quaternion.identity);
            panel.GetComponent<WordPanelController>().thisFirstWord = firstWords[i];
            panel.GetComponent<WordPanelController>().thisSecondWord = secondWords[i];
            // SetParent keeps the world transform, so the local scale is reset to 1 right after
            // reparenting.
            panel.transform.SetParent(wordPadParent.transform);
            panel.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // 2列目以降の改行設定
            float moveFirstAxis = START_FX;
            float moveSecondAxis = START_Y;
            int lineNum = FIRSTLINE;
            int multiNum = i;
            // Indices 10-18 go to row two. For example, i = 12 gives multiNum 2 and lineNum 9, so
            // the key lands at x = -280 + 60*2 = -160, y = -90.
            if (i > 9 && i < 19)
            {
                moveFirstAxis = START_SX;
                moveSecondAxis += SPACE_Y;
                multiNum = i - FIRSTLINE;
                lineNum = SECONDLINE;
            }
            else if(i >= 19)
            {
                moveFirstAxis = START_TX;
                moveSecondAxis += SPACE_Y*2;
                multiNum = i - FIRSTLINE - SECONDLINE;
                lineNum = THIRDLINE;
            }
            // Within each row multiNum is smaller than lineNum, so the modulo leaves it unchanged.
            // With more than 27 entries, it would wrap later third-row keys onto earlier
            // positions.
            panel.transform.localPosition = new Vector3(moveFirstAxis + SPACE_X * (multiNum % lineNum), moveSecondAxis, 0);
            // タブ用のリストにパネルを追加
            PlayerNameManager.WordPadList.Add(panel);
        }

        // LeftArrowとUpArrowのパネルを生成(tab処理用なのでリストに追加しない)
        for(int i = 0;i < 2;i++)
        {
            var spetialPanel = Instantiate(spetialPad,Vector3.zero,Quaternion.identity);
            spetialPanel.transform.SetParent(wordPadParent.transform);
            spetialPanel.transform.localScale = new Vector3(1.0f,1.0f,1.0f);

            //アイコンと表示位置の決定
            if(i == 0)
            {
                spetialPanel.transform.Find("ArrowImage").GetComponent<Image>().sprite = leftArrowImage;
                spetialPanel.GetComponent<SpetialPanelController>().key = "LeftArrow";
                // x = -310 + 60*10 + 22.5 = 312.5, which is to the right of row one's last key at
                // x = 230, on the same y.
                spetialPanel.transform.localPosition = new Vector3(START_FX + SPACE_X * FIRSTLINE + 22.5f,START_Y,0);
            }
            else if(i == 1)
            {
                spetialPanel.transform.Find("ArrowImage").GetComponent<Image>().sprite = upArrowImage;
                spetialPanel.GetComponent<SpetialPanelController>().key = "UpArrow";
                // x = -322.5, y = -160, which puts this key just left of row three's first key at
                // x = -240.
                spetialPanel.transform.localPosition = new Vector3(START_FX - 12.5f ,START_Y + SPACE_Y * 2,0);
            }
        }
        // Enterパネルの生成(tab処理用なのでリストに追加しない)
        var enter_panel = Instantiate(enterPad,Vector3.zero,Quaternion.identity);
        enter_panel.transform.SetParent(wordPadParent.transform);
        enter_panel.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
        enter_panel.transform.Find("ArrowImage").GetComponent<Image>().sprite = enterArrowImage;
        enter_panel.GetComponent<EnterPanelController>().key = "Enter";
        // x = -240 + 60*8 + 50 = 290 and y = -20 - 105 = -125, which places Enter halfway between
        // rows two and three, after row three's end.
        enter_panel.transform.localPosition = new Vector3(START_TX + SPACE_X * THIRDLINE + 50f ,START_Y + SPACE_Y * 1.5f,0);
    }
}
