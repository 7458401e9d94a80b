/*
 * Contract for a character that acts in response to heart rate.
 */
using UnityEngine;


public interface IHeartrateCharacterController
{
    void HeartrateAction();
}
