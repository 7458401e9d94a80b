/*
 * Handles the ways of leaving the race scene: Escape or T returns to the title, E quits, and the
 * right arrow reloads the scene with a stronger CPU. Each path first plays the sound effect and
 * waits for the AudioSource to stop before loading or quitting. In online mode, returning to the
 * title and quitting first leave the Photon room and disconnect, and NextStage does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// レースゲームに常駐するGameObjectにアタッチするクラス
/// ゲーム共通
/// </summary>
 [RequireComponent(typeof(AudioSource))]
public class SystemManager_GameScene : MonoBehaviourPunCallbacks
{
    [SerializeField]
    private AudioClip SE_Clip;
    AudioClass audioClass;

    private void Start()
    {
        var audioSource=GetComponent<AudioSource>();
        // Built in Start, so Start must have run before any of the coroutines below is started.
        audioClass = new AudioClass(audioSource, this.SE_Clip);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)){
            StartCoroutine(Async_ReturnToTitle());
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            StartCoroutine(Async_ReturnToTitle());
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            StartCoroutine(Async_GameExit());
        }
        // The key path checks Strength < 4 before each press, so at 3 one press raises it to 4 and
        // later presses do nothing.
        if (Input.GetKeyDown(KeyCode.RightArrow) && CPUCon.Strength < 4)
        {
            NextStage();
        }
    }

    
    public void ReturnToTitle()
    {
        StartCoroutine(Async_ReturnToTitle());
    }

    public void GameEnd()
    {
        StartCoroutine(Async_GameExit());
    }
    public void NextStage()
    {
        if (TitleUI.network == "Online")
        {
            return;
        }
        StartCoroutine(Async_Next());
    }


    IEnumerator Async_ReturnToTitle()
    {
        if (TitleUI.network == "Online")
        {
            LeaveRoom();
        }

        audioClass.Play();
        // Waits on isPlaying for the whole AudioSource, so any other sound playing on it also
        // delays the load.
        while (audioClass.IPlaying)
        {
            yield return null;
        }
        SceneManager.LoadScene("Title");
    }

    IEnumerator Async_GameExit()
    {
        if (TitleUI.network == "Online")
        {
            LeaveRoom();
        }

        audioClass.Play();
        while (audioClass.IPlaying)
        {
            yield return null;
        }
        Application.Quit();
    }

    IEnumerator Async_Next()
    {
        audioClass.Play();
        while (audioClass.IPlaying)
        {
            yield return null;
        }
        CPUCon.Strength++;

        // Reloading the active scene by name restarts the stage, while the static Strength keeps
        // its increased value across the reload.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    void LeaveRoom()
    {
        // Leaves the room and then disconnects at once, without waiting for a callback confirming
        // the leave.
        PhotonNetwork.LeaveRoom(true);
        PhotonNetwork.Disconnect();
    }

    /// <summary>
    /// A private pairing of source and clip used only inside this class; IPlaying reports the state
    /// of the whole source, not just this clip.
    /// </summary>
    class AudioClass
    {
        AudioSource audioSource;
        AudioClip audioClip;

        public AudioClass(AudioSource source, AudioClip clip)
        {
            this.audioSource = source;
            this.audioClip = clip;
        }

        public void Play() => this.audioSource.PlayOneShot(audioClip);
        public bool IPlaying => this.audioSource.isPlaying;
    }

}
