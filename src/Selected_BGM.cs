/*
 * Lets the player pick a BGM for each scene from music files in a folder relative to the game's
 * data path. On the first Awake it converts every mp3 there to a wav, deletes the mp3s, loads the
 * wavs as clips and builds one dropdown row per scene entry; later Awakes reuse the static lists
 * and only rebuild the rows. Choices are saved by music name through SaveGame. SetAudioClip lets
 * other scripts, such as SetBGM, get the clip for a scene index.
 */
using BayatGames.SaveGameFree;
using NAudio.Wave;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Selected_BGM : MonoBehaviour
{
    /// <summary>
    /// Order matters: an entry's position indexes bgmDropdownValue_List and bgmDefaltClip, and
    /// SetAudioClip is called with a scene build index.
    /// </summary>
    [SerializeField] private string[] sceneBGMEntry; // シーン名格納（自作のミュージックに変更可能)
    [SerializeField] private AudioClip[] bgmDefaltClip; // シーン毎のデフォルトミュージックの格納
    [SerializeField] private GameObject bgmDropdownObj; // シーンとミュージックを紐づけるオブジェクトの参照
    [SerializeField] private Transform bgmDropdownObj_Parent; // オブジェクト生成時の親となるオブジェクトの参照
    [SerializeField] private AudioSource defaltbgm_audiosource; //　ディフォルトのオーディオソース

    private const string bgm_name_data = "bgm_name_data"; // シーン名とミュージック名の紐づけを保存するファイル名（AudioClipはPlayerPrefで保存できないため）
    private const string BGM_PATH = @"\..\YOUR_RESOURCES\BGM\"; // 読み込む路径

    /// <summary>
    /// Kept index for index with bgm_clip_list; index 0 is always "Defalt_BGM", which stands for
    /// the scene's own default clip.
    /// </summary>
    private static List<string> bgmname_list; // ミュージック名格納用
    private static List<AudioClip> bgm_clip_list; // ミュージックの格納用
    private List<GameObject> bgmDropdownObj_List;
    /// <summary>
    /// Chosen dropdown index per scene entry; 0 means that scene's clip from bgmDefaltClip is used.
    /// </summary>
    private static List<int> bgmDropdownValue_List;
    private static List<AudioClip> bgmDefaltClip_List;

    /// <summary>
    /// Static, so the folder is scanned and converted only once per run, even when this object is
    /// created again.
    /// </summary>
    private static bool OnlyAwakeLoadBGM;

    // ミュージックの種類
    [SerializeField] private AudioSource titlebgm_audiosource; // TitleUIにあるミュージック用のオーディオソース(using by Title,Tutorial_0)

    [SerializeField] private Image audio_image; // オーディオ設定用、ミュートかそうでないか
    [SerializeField] private Sprite[] audio_sprite;

    private void Awake()
    {
        bgmDropdownObj_List = new List<GameObject>();
        if (OnlyAwakeLoadBGM == false)
        {
            bgmname_list = new List<string>();
            bgm_clip_list = new List<AudioClip>();
            bgmDropdownValue_List = new List<int>();
            bgmDefaltClip_List = new List<AudioClip>(bgmDefaltClip);
            bgmname_list.Add("Defalt_BGM");
            bgm_clip_list.Add(defaltbgm_audiosource.clip);
            StartCoroutine(GetBGM());
            OnlyAwakeLoadBGM = true;
        }
        else
        {
            StartCoroutine(CreateBGMEntry());
        }
    }

    private IEnumerator Convert_mp3_to_wav(string name)
    {
        // Each mp3 is rewritten as a 44.1 kHz, 16-bit, mono wav beside the source, with the same
        // base name.
        WaveFormat sampleFormat = new WaveFormat(44100, 16, 1); // wav変換用
        using (var reader = new Mp3FileReader(Application.dataPath + BGM_PATH + name + ".mp3"))
        {
            using (var convertedStream = new WaveFormatConversionStream(sampleFormat, reader))
            {
                WaveFileWriter.CreateWaveFile(Application.dataPath + BGM_PATH + name + ".wav", convertedStream);
            }
        }

        yield return null;
    }

    /// <summary>
    /// ミュージックの取得
    /// </summary>
    /// <returns></returns>
    private IEnumerator GetBGM()
    {
        DirectoryInfo di = new DirectoryInfo(Application.dataPath + BGM_PATH);
        List<FileInfo> fileinfo = new List<FileInfo>();
        fileinfo.AddRange(di.GetFiles("*.mp3"));
        foreach (var f in fileinfo)
        {
            yield return StartCoroutine(Convert_mp3_to_wav(Path.GetFileNameWithoutExtension(f.Name)));
        }

        // The mp3s are deleted only after all conversions, read-only ones after that attribute is
        // cleared, so a later run finds only the wavs.
        foreach (var f in fileinfo)
        {
            if ((f.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                f.Attributes = FileAttributes.Normal;
            }

            f.Delete();
        }

        List<FileInfo> fileinfo_wave = new List<FileInfo>();
        fileinfo_wave.AddRange(di.GetFiles("*.wav"));

        // Sorting by file name keeps the dropdown order the same from run to run, whatever order
        // the directory lists files in.
        fileinfo_wave.Sort((x, y) => x.Name.CompareTo(y.Name));

        foreach (var f in fileinfo_wave)
        {
            string path = "File://" + f;
            WWW www = new WWW(path); // マックやIoSは"File:///"に変更
            yield return www;
            bgm_clip_list.Add(www.GetAudioClip(true, true));
            // The name comes from the same path as the clip, with commas removed, so names and
            // clips stay at matching indexes.
            bgmname_list.Add(Path.GetFileNameWithoutExtension(path).Replace(",", ""));
        }

        StartCoroutine(CreateBGMEntry());
    }

    private IEnumerator CreateBGMEntry()
    {
        var num_list = sceneBGMEntry.ToList<string>(); // foreach文での要素数の取得用
        foreach (var name in sceneBGMEntry)
        {
            var bgmDropdownObj_ = Instantiate(bgmDropdownObj);
            bgmDropdownObj_.transform.SetParent(bgmDropdownObj_Parent, false); // 更新対象の親を設定
            bgmDropdownObj_.GetComponentInChildren<TextMeshProUGUI>().text = " " + name; // Text更新
            var drp = bgmDropdownObj_.GetComponentInChildren<TMP_Dropdown>(); // ドロップダウンクラスを取得
            drp.ClearOptions(); // Item削除
            drp.AddOptions(bgmname_list);
            
            yield return null;
            // The saved choice is a name, not an index, so it survives files being added; a name
            // no longer in the list falls back to the default and is saved that way.
            string value = SaveGame.Load(bgm_name_data + name, "Defalt_BGM");
            if (bgmname_list.Contains(value) == true)
            {
                drp.value = bgmname_list.IndexOf(value);
            }
            else
            {
                drp.value = 0;
                SaveGame.Save(bgm_name_data + name, "Defalt_BGM");
            }

            // Each loop pass has its own name variable, so each listener saves under its own scene
            // key; num_list.IndexOf gives that entry's position, or the first position if names
            // repeat.
            drp.onValueChanged.AddListener(delegate(int a)
            {
                // The caption is the selected option, a name from bgmname_list, so it matches what
                // the load above looks for.
                SaveGame.Save(bgm_name_data + name, drp.captionText.text);
                Debug.Log("bgm_name_data-> " + drp.captionText.text + ":" + num_list.IndexOf(name));
                StartCoroutine(TestBGM_Play(num_list.IndexOf(name), drp.value));
            });

            bgmDropdownValue_List.Add(drp.value);
            yield return null;
        }
        
        yield return null;
        // Once every row exists, the preview source stops and the title source, if set, plays the
        // clip for entry 0.
        TestBGM_Stop();
    }

    /// <summary>
    /// ミュージックの再生
    /// </summary>
    /// <param name="i"></param>
    /// <param name="drp_value"></param>
    /// <returns></returns>
    private IEnumerator TestBGM_Play(int i, int drp_value)
    {
        // The choice is stored first, so for value 0 SetAudioClip(i) returns that scene's default
        // clip.
        bgmDropdownValue_List[i] = drp_value;
        if (titlebgm_audiosource != null)
        {
            titlebgm_audiosource.Stop();
        }

        if (defaltbgm_audiosource.isPlaying)
        {
            defaltbgm_audiosource.Stop();
        }

        yield return null;
        if (drp_value == 0)
        {
            defaltbgm_audiosource.clip = SetAudioClip(i);
        }
        else
        {
            defaltbgm_audiosource.clip = bgm_clip_list[drp_value];
        }

        defaltbgm_audiosource.Play();
    }

    /// <summary>
    /// ミュージックの停止
    /// </summary>
    public void TestBGM_Stop()
    {
        defaltbgm_audiosource.Stop();
        var bgm = SetAudioClip(0);
        if (titlebgm_audiosource != null)
        {
            titlebgm_audiosource.Stop();
            titlebgm_audiosource.clip = bgm;
            titlebgm_audiosource.Play();
        }
    }

    /// <summary>
    /// シーン毎のミュージックの取得
    /// </summary>
    /// <param name="scene_num"></param>
    /// <returns></returns>
    public static AudioClip SetAudioClip(int scene_num)
    {
        Debug.Log("scene_num:" + scene_num);
        // For example, a stored value of 3 returns bgm_clip_list[3], the third loaded wav, while 0
        // returns that scene's default; the lists must already be filled by a first Awake.
        if (bgmDropdownValue_List[scene_num] == 0)
        {
            return bgmDefaltClip_List[scene_num];
        }
        else
        {
            return bgm_clip_list[bgmDropdownValue_List[scene_num]];
        }
    }
}
