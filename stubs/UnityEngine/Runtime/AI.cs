// Stand-in for Unity's UnityEngine.AI module: src only names the namespace (a `using`), so it holds a bare agent.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour { }
}
