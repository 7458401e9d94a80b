// The ThrowingSolo scene: not built yet.
namespace Host.Scenes
{
    static class ThrowingSolo
    {
        public static void Build() { }
    }
}
