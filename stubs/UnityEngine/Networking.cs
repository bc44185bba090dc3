// Part of the engine stand-in: UnityEngine.Networking. The game names the namespace; WWW (in
// Assets.cs) does its HTTP.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
