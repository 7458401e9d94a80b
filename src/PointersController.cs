/*
 * Each frame, toggles two indicator objects to mirror the voice view: pointerDown while speaking
 * and pointerUp while recording.
 */
using UnityEngine;
using Photon.Pun;
using Photon.Voice;
using Photon.Voice.Unity;
using Photon.Voice.PUN;

[RequireComponent(typeof(PhotonVoiceView))]
public class PointersController : MonoBehaviour
{
    [SerializeField]
    GameObject pointerDown;

    [SerializeField]
    GameObject pointerUp;

    PhotonVoiceView photonVoiceView;

    void Awake()
    {
        photonVoiceView = GetComponent<PhotonVoiceView>();

        SetActiveSafe(pointerUp, false);
        SetActiveSafe(pointerDown, false);
    }

    void Update()
    {
        SetActiveSafe(pointerDown, photonVoiceView.IsSpeaking);
        SetActiveSafe(pointerUp, photonVoiceView.IsRecording);
    }

    /// <summary>
    /// Skips null targets and calls SetActive only when the state actually changes, so it is not
    /// re-applied every frame.
    /// </summary>
    void SetActiveSafe(GameObject go, bool active)
    {
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }
}
