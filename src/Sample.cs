/*
 * Writes the fixed text "Message" to the Unity console when Message is called.
 */
using UnityEngine;

public class Sample
{
    public void Message()
    {
        Debug.Log("Message");
    }
}
