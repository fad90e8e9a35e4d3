// Stand-in for UnityEngine (Unity engine): AssetBundleCreateRequest and AssetBundleRequest, the async bundle operations.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_bundle;

        public AssetBundle assetBundle
        {
            get { return m_bundle; }
        }
    }

    public class AssetBundleRequest : ResourceRequest
    {
        internal Object[] m_all = new Object[0];

        public Object[] allAssets
        {
            get { return m_all; }
        }
    }
}
