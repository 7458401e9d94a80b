/*
 * Swaps the clip on the AudioSource attached to this object and restarts playback. Each call cuts
 * off whatever was playing and starts either the battle or the end track.
 */
using UnityEngine;

public class BGMController : MonoBehaviour
{
    private AudioSource this_AudioSouce;

    [SerializeField]
    private AudioClip readyBGM;
    [SerializeField]
    private AudioClip battleBGM;
    [SerializeField]
    private AudioClip endBGM;

    public void SetBattleBGM()
    {
        // The AudioSource is fetched again on every call instead of being cached.
        this_AudioSouce = GetComponent<AudioSource>();
        this_AudioSouce.clip = battleBGM;
        this_AudioSouce.Play();
    }

    public void SetGameEndBGM()
    {
        this_AudioSouce = GetComponent<AudioSource>();
        this_AudioSouce.clip = endBGM;
        this_AudioSouce.Play();
    }
}
