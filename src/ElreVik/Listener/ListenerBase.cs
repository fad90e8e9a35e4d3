using UnityEngine;

namespace ElreVik.Listener
{
    /// <summary>
    /// Common base of the pointer listeners: holds the arguments given to the listener's Get call,
    /// which are handed back to the callback.
    /// </summary>
    public class ListenerBase : MonoBehaviour
    {
        public object[] Objs;
    }
}
