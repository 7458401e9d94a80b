// The TugOfWar scene: not built yet.
namespace Host.Scenes
{
    static class TugOfWar
    {
        public static void Build() { }
    }
}
