/*
 * A coroutine that plays the drum one-shot, waits frame by frame until the source falls silent,
 * then plays the fanfare. It only runs when started with StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public class Celebration_Audio : MonoBehaviour
{
    [SerializeField]
    private AudioClip se_Drum;
    [SerializeField]
    private AudioClip se_Fanfare;
    [SerializeField]
    private AudioSource SE_Audio;

    public IEnumerator Play() {
        SE_Audio.PlayOneShot(se_Drum);
        while (SE_Audio.isPlaying) {
            yield return null;
        }
        SE_Audio.PlayOneShot(se_Fanfare);
    }
}
