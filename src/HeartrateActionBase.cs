/*
 * Base class for scripts that react to serial messages. Start subscribes the subclass handler to
 * the scene's SerialHandler, and the next scene load removes both subscriptions. Subclasses that
 * override Start must call base.Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class HeartrateActionBase : MonoBehaviour
{
    private SerialHandler serialHandler;

    /// <summary>
    /// 受信時の処理
    /// </summary>
    protected abstract void OndatadRecived(string message);

    protected virtual void Start()
    {
        serialHandler = FindObjectOfType<SerialHandler>();

        serialHandler.OnDataReceived += OndatadRecived;
        
        SceneManager.sceneLoaded += SceneLoaded;
    }

    private void SceneLoaded(Scene nextScene,LoadSceneMode mode) {
        serialHandler.OnDataReceived -= OndatadRecived;
        SceneManager.sceneLoaded -= SceneLoaded;
    }
}
