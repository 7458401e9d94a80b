/*
 * On Awake, sets this AudioSource's clip from Selected_BGM for the active scene's build index;
 * playback waits for AudioPlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetBGM : MonoBehaviour
{
    private AudioSource audiosource;

    public void Awake()
    {
        audiosource = GetComponent<AudioSource>();
        AudioChange();
    }


    public void AudioChange()
    {
        Scene dataStoreScene = SceneManager.GetActiveScene();
        var scene_num = dataStoreScene.buildIndex; //シーン番号から記録先を判定
        audiosource.clip = Selected_BGM.SetAudioClip(scene_num);
        // A null clip is only logged; the source keeps no clip until AudioChange runs again.
        if (audiosource.clip == null)
        {
            Debug.Log("Audio_null");
        }
    }

    public void AudioPlay()
    {
        audiosource.Play();
    }

    public void AudioStop()
    {
        audiosource.Stop();
    }
}
