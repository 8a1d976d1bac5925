// Stand-in for Unity's Canvas: a marker for a UI root that can be switched on and off; nothing is rendered.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }
}
