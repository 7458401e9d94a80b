using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

/// <summary>
/// Holds no logic; TitleUI only keeps a serialized reference to it.
/// </summary>
public class TitleManager : MonoBehaviourPunCallbacks
{
  // Start is called before the first frame update
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
  }
}
