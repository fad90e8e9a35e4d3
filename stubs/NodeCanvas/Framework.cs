// Stand-in for NodeCanvas (ParadoxNotion, visual scripting tool): NodeCanvas.Framework.Graph and BBParameter, only named by the project's own NodeCanvas interface files; no member is called.
namespace NodeCanvas.Framework
{
    /// <summary>
    /// A graph asset; the project only names it in IGraphAssignable.
    /// </summary>
    public class Graph
    {
    }

    /// <summary>
    /// A blackboard parameter; the project only names it in ISubParametersContainer.
    /// </summary>
    public class BBParameter
    {
    }
}
