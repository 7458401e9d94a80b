/*
 * Stores the current game phase and picks the matching background music clip for it, with
 * This_Progression exposing the stored phase.
 */
using UnityEngine;

public class GameProgressionService : MonoBehaviour
{
    private ProgressionType this_Progression;
    [SerializeField]
    private AudioSource BGM_Audio;
    [SerializeField] private AudioClip BeforGame_BGM;
    [SerializeField] private AudioClip InGame_BGM;
    [SerializeField] private AudioClip AfterGame_BGM;

    public void Set_Progression(ProgressionType type)
    {
        this.this_Progression = type;

        // BeforGame and InGame only assign their clip without calling Play; GameEnd also resets
        // pitch to 1 and starts the after-game track. Unmatched values change only the stored
        // phase.
        switch (this_Progression)
        {
            case ProgressionType.BeforGame:
                BGM_Audio.clip = BeforGame_BGM;

                break;
            case ProgressionType.InGame:
                BGM_Audio.clip = InGame_BGM;
                break;
            case ProgressionType.GameEnd:
                BGM_Audio.pitch = 1f;
                BGM_Audio.clip = AfterGame_BGM;
                BGM_Audio.Play();

                break;

            default:
                break;
        }
    }

    public ProgressionType This_Progression { get { return this_Progression; } }
}
