/*
 * Keeps the player's display name, edited as a list of string pieces that the on-screen key panels
 * and the physical keyboard both append to. Awake loads the saved name, splits it into NameList,
 * and builds a fallback from a random animal name plus the last part of the local IPv4 address; a
 * static flag fixes that fallback once per run. Update rebuilds the input text whenever the list
 * length changes and, while the keyboard panel is open, handles Backspace, Enter to commit and
 * save, Shift to flip every key panel, Space and other typed input. WordPanelController and
 * SpetialPanelController work through the static lists.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using System.Net.NetworkInformation;
using System.Net.Sockets;

// プレイヤーの名前に関するテンプレートです。

public class PlayerNameManager : MonoBehaviour {

    // Name of Save Data　保存先　特にキーがゲーム独自のデータと被らないようにしてください。
    private const string NAMEKEY = "PlayerName";

    // Name List as Char　文字データ
    public static List<string> NameList;

    // Character pad　キーボード用
    public static List<GameObject> WordPadList;

    // Defoult Name 空のときのデフォルトネーム
    public static string DefaultName = "";

    // player name 完成形
    public static string playerName;

    // Character Text 文字の表示
    [SerializeField] private TMP_Text playerNameText;

    // Text　入力欄
    [SerializeField] private TMP_Text InputNameText;

    // Keyboard  キーボード用のパネル
    [SerializeField] private GameObject KeyBoradPanel;

    // Count of letters 文字の数
    private int _count;

    // MY NAME
    public static string MyName = "";

    // Generate name - [randomString]_[deviceNumber] (For Quest)
    private static bool onlyAwake_bool = false;

    // Get Local IP Address
    private string GetLocalIPAddress()
    {
        // Returns the first IPv4 unicast address found while walking all interfaces in enumeration
        // order; a SocketException or the absence of any IPv4 address yields an empty string.
        try
        {
            foreach (var netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (var address in netInterface.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        Debug.Log("found IP " + address.Address.ToString());
                        return address.Address.ToString();
                    }
                }
            }
        }
        catch (SocketException)
        {
        }
        return string.Empty;
    }

    // Awake/////////////////////////////////////////////////////////////////////
    private void Awake()
    {
        //Initialize
        NameList = new List<string>();
        WordPadList = new List<GameObject>();

        // The empty-string default makes a first run or a previously cleared name fall through to
        // the generated name below.
        var pastName = BayatGames.SaveGameFree.SaveGame.Load(NAMEKEY, "");
        InputNameText.text = pastName;//InputTextへ反映

        //For Save Data
        for (int i = 0; i < pastName.Length; i++)
        {
            // Each character becomes its own entry so Backspace removes one character at a time.
            NameList.Add(pastName.Substring(i, 1));
        }

        // Matching _count to the loaded list stops the first Update from rewriting the text just
        // set.
        _count = NameList.Count;

        string[] nameList = new string[] { "Dog", "Cat", "Lion", "Mouse", "Elephant", "Rabbit", "Penguin", "Panda", "Giraffe", "Hamster" };
        var strIP = GetLocalIPAddress();
        string[] strArray = strIP.Split('.');
        string deviceNumber = strArray.Length > 3 ? strArray[3] : "0";

        int random = UnityEngine.Random.Range(0, nameList.Length);

        // With no saved name, the first Awake of the run uses a fresh random name and later Awakes
        // reuse DefaultName, so reloading the scene keeps the same fallback.
        if (pastName == "") {
            if (!onlyAwake_bool)
            {
                pastName = nameList[random] + "_" + deviceNumber;
            }
            else
            {
                pastName = DefaultName;
            }
        }
        if (!onlyAwake_bool)
        {
            // Uses the same random index as above, so on the first Awake the displayed name and
            // DefaultName are identical.
            DefaultName = nameList[random] + "_" + deviceNumber;
            onlyAwake_bool = true;
        }
        playerNameText.text = pastName;//PlayerNameへ反映
        playerName = pastName;
        MyName = pastName;
        Debug.Log("My Name : " + MyName);
    }

    //Start/////////////////////////////////////////////////////////////////////
    private void Start()
    {
    }
    //Update///////////////////////////////////////////////////////////////////
    private void Update()
    {
        // The pieces are joined only when the count changed, so an add or remove from a key panel
        // or a key shows up on the next frame.
        if (_count != NameList.Count)
        {
            string tempname = "";
            foreach (string s in NameList)
            {
                tempname += s;
            }
            InputNameText.text = tempname;
            _count = NameList.Count;
        }
        //For key input
        if (Input.GetKeyDown(KeyCode.Backspace) && KeyBoradPanel.activeSelf)   //バックスペース
        {
            if (NameList.Count != 0)
            {
                NameList.RemoveAt(NameList.Count - 1);   //文字を一字消去
            }
            // Returning here keeps the Backspace press from also reaching the typed-input branch
            // at the bottom.
            return;
        }
        if (Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.End))   //決定
        {
            if (KeyBoradPanel.activeSelf)
            {
                string ans = "";
                for (var i = 0; i < NameList.Count; i++)
                {
                    ans += NameList[i];
                }
                // An empty entry saves an empty string rather than the default, so the next run
                // generates a new random name instead of keeping this one.
                if (ans == "")
                {
                    ans = DefaultName;
                    BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, "");
                }
                else
                {
                    BayatGames.SaveGameFree.SaveGame.Save(NAMEKEY, ans);
                }
                MyName = ans;
                playerName = ans;
                playerNameText.text = ans;
                KeyBoradPanel.SetActive(false);
                return;
            }
        }
        // Each key panel swaps its first and second strings, acting like a case toggle.
        if (Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyDown(KeyCode.RightShift))   //文字を反転
        {
            if (KeyBoradPanel.activeSelf)
            {
                foreach (GameObject Letter in WordPadList)
                {
                    Letter.GetComponent<WordPanelController>().ConvertWord();
                }
                return;
            }
        }
        if (Input.GetKeyDown(KeyCode.Space))   //スペース
        {
            if (KeyBoradPanel.activeSelf)
            {
                // Returning here keeps Space out of the name.
                return;
            }
        }
        if (Input.anyKeyDown)     //任意のキーが押された
        {
            // inputString holds all characters typed this frame; if several arrive together they
            // are appended as one list entry.
            string inputString = Input.inputString;     //入力された文字

            if (inputString != "")     //入力された文字が空白じゃなかったら
            {
                if (KeyBoradPanel.activeSelf)
                {
                    Debug.Log(inputString);       //テキストにコンソール表示
                    NameList.Add(inputString);     //入力文字をNameListに追加
                }

            }
        }


    }
}
