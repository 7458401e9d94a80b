/*
 * Adds no behaviour to its GameObject, because Start and Update are both empty.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class MouseOverSensor : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {

    }
}
