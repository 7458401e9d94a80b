// The ThrowingGame scene: not built yet.
namespace Host.Scenes
{
    static class ThrowingGame
    {
        public static void Build() { }
    }
}
