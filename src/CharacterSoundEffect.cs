using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

/// <summary>
/// Plays the pull sound on each press of Space, the "Joystick" button or left click, but only while
/// gameMode is "InGame" and the back warning is hidden.
/// </summary>
public class CharacterSoundEffect : MonoBehaviour
{
  //効果音のサウンドの取得
  private AudioSource SoundEffectAudio;

  //効果音のクリップを取得
  [SerializeField]
  private AudioClip SoundEffectClip;

  [SerializeField]
  private GameObject BackWarningCanvas;


  private TugOfWarManager tugOfWarManager;

  // Start is called before the first frame update
  void Start()
  {
    //効果音のクリップを取得
    SoundEffectAudio = GetComponent<AudioSource>();
    tugOfWarManager = FindObjectOfType<TugOfWarManager>();
  }

  // Update is called once per frame
  void Update()
  {
    //キー入力処理
    if (tugOfWarManager.gameMode != "InGame")
    {
      return;
    }
    //戻る警告が出ていたらキー入力を受け付けない
    if (BackWarningCanvas.activeSelf == true)
    {
      return;
    }
    
    //もしキーボードからスペースキーが押されたら
    //ControllerからAが押されたら
    //マウスから左クリックが押されたら
    if (Input.GetKeyDown(KeyCode.Space) || 
      Input.GetButtonDown("Joystick") ||
      Input.GetMouseButtonDown(0))
    {
      //SoundEfecctAudioのクリップに指定したものを入れ再生開始
      SoundShot();
    }
  }

  //SoundEfecctAudioのクリップに指定したものを再生する
  public void SoundShot()
  {
    // PlayOneShot lets rapid presses overlap instead of restarting the clip.
    SoundEffectAudio.PlayOneShot (SoundEffectClip);  
  }
}
