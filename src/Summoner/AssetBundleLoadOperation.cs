using System.Collections;

namespace Summoner
{
    /// <summary>
    /// A loading job that AssetBundleManager polls from its Update and that a coroutine can yield
    /// on: the coroutine waits one frame at a time until IsDone.
    /// </summary>
    public abstract class AssetBundleLoadOperation : IEnumerator
    {
        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return !IsDone();
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Called by the manager each frame. True keeps the operation in the manager's list, false
        /// drops it.
        /// </summary>
        public abstract bool Update();

        public abstract bool IsDone();
    }
}
