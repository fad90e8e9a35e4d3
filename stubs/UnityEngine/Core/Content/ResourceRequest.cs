// Stand-in for UnityEngine (Unity engine): ResourceRequest, the async form of Resources.Load.
namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset
        {
            get { return m_asset; }
        }
    }
}
