// Stand-in for Unity's UnityEngine.Networking module: src only names the namespace (a `using`; downloads go
// through WWW), so it holds a bare request type.
namespace UnityEngine.Networking
{
    public sealed class UnityWebRequest { }
}
