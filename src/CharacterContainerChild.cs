/*
 * Each networked character reparents itself under the scene's CharacterContainer when enabled,
 * which makes that container rebuild its list. Owner reads the Photon owner.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class CharacterContainerChild : MonoBehaviourPunCallbacks
{
    public Player Owner { get { return photonView.Owner; } }

    public override void OnEnable() {
        base.OnEnable();

        CharacterContainer container = FindObjectOfType<CharacterContainer>();
        if (container != null) {
            transform.SetParent(container.transform);
        }
    }
}
