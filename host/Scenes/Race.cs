// The race and tug-of-war program's scenes, in build order, as ../shared/SCENES-race.md gives them.
using UnityEngine.SceneManagement;

namespace Host.Scenes
{
    static class Race
    {
        public static void Register()
        {
            SceneManager.Register("Title", RaceTitle.Build);
            SceneManager.Register("Game", RaceGame.Build);
            SceneManager.Register("Tug_of_War", TugOfWar.Build);
        }
    }
}
