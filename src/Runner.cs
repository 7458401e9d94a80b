using UnityEngine;

/// <summary>
/// This behaviour has no logic; its lifecycle methods are empty.
/// </summary>
public class Runner : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
