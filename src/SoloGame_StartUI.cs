/*
 * Hides the start screen by disabling its Canvas, leaving the GameObject active.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoloGame_StartUI : MonoBehaviour
{
    public void Canvas_Inactive()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.enabled = false;
    }
}
