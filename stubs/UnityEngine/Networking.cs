// Stand-in for UnityEngine.Networking: src only imports the namespace (three `using` lines) and calls
// nothing in it, so it holds a single placeholder to make the namespace exist.
namespace UnityEngine.Networking
{
    internal static class NamespacePlaceholder { }
}
