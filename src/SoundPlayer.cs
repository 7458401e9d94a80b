/*
 * Pairs an AudioSource with one clip so callers can play that clip as a one-shot. A null source is
 * logged as an error at construction but is still stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundPlayer
{
    AudioSource audioSource;
    AudioClip SoundEffect;

    public SoundPlayer(AudioClip clip, AudioSource audio_souce)
    {
        if (audio_souce == null)
        {
            Debug.LogError("AudioSouce is null");
        }
        this.audioSource=audio_souce;
        this.SoundEffect=clip;

    }
    public void Play()
    {
        this.audioSource.PlayOneShot(SoundEffect);
    }

}
