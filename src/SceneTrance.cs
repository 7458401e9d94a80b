/*
 * Wraps quitting the application and loading a scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneTrance : MonoBehaviour
{
    public void ExitGame()
    {
        Application.Quit();
    }

    public void Trance(string scene)
    {
        SceneManager.LoadScene(scene);
    }
}
