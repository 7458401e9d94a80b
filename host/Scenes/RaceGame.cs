// The RaceGame scene: not built yet.
namespace Host.Scenes
{
    static class RaceGame
    {
        public static void Build() { }
    }
}
