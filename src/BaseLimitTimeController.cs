/*
 * Base for limit-time controllers: Start finds the scene's LimitTimeDisplay and then calls Setup,
 * so subclasses can draw to the display during Setup.
 */
using Photon.Pun;
using ExitGames.Client.Photon;

public abstract class BaseLimitTimeController : MonoBehaviourPunCallbacks {
    protected LimitTime limitTime;
    protected LimitTimeDisplay limittimeDisplay;
    public LimitTime LimitTime { get { return limitTime; } }
    protected abstract void Setup();

    private void Start() {
        limittimeDisplay = FindObjectOfType<LimitTimeDisplay>();
        Setup();
    }

    public abstract void Up();

    public abstract void Down();

}
