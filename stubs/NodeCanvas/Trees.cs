// Working replacement for NodeCanvas's behaviour and dialogue tree graphs: empty graphs (src only imports their namespaces).
namespace NodeCanvas.BehaviourTrees
{
    public class BehaviourTree : NodeCanvas.Framework.Graph { }
}

namespace NodeCanvas.DialogueTrees
{
    public class DialogueTree : NodeCanvas.Framework.Graph { }
}
