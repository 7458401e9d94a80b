// The throwing-ball program's scenes, in build order, as ../shared/SCENES-throwing.md gives them.
using UnityEngine.SceneManagement;

namespace Host.Scenes
{
    static class Throwing
    {
        public static void Register()
        {
            SceneManager.Register("Title", ThrowingTitle.Build);
            SceneManager.Register("ThrowingBallGame", ThrowingGame.Build);
            SceneManager.Register("ThrowingBallGame_Solo", ThrowingSolo.Build);
        }
    }
}
