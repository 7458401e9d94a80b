// The ThrowingTitle scene: not built yet.
namespace Host.Scenes
{
    static class ThrowingTitle
    {
        public static void Build() { }
    }
}
