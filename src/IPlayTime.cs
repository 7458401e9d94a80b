/*
 * Contract exposing a single float time step through Get_DeltaTime.
 */
using UnityEngine;

public interface IPlayTime
{
    float Get_DeltaTime();
}
