// Stand-in for Unity's UI package (com.unity.ugui): RaycastResult, one hit found by a raycaster.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        private GameObject m_GameObject;

        public BaseRaycaster module;
        public float distance;
        public float index;
        public int depth;
        public int sortingLayer;
        public int sortingOrder;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
        public Vector2 screenPosition;

        public GameObject gameObject
        {
            get { return m_GameObject; }
            set { m_GameObject = value; }
        }

        public bool isValid
        {
            get { return module != null && m_GameObject != null; }
        }

        public void Clear()
        {
            m_GameObject = null;
            module = null;
            distance = 0f;
            index = 0f;
            depth = 0;
            sortingLayer = 0;
            sortingOrder = 0;
            worldNormal = Vector3.up;
            worldPosition = Vector3.zero;
            screenPosition = Vector2.zero;
        }

        /// <summary>
        /// Unity's ToString also lists the sorting layer and order, the world and screen positions,
        /// the normal and the module priorities; this stub prints only the name, module, distance,
        /// index and depth.
        /// </summary>
        public override string ToString()
        {
            if (!isValid)
            {
                return "";
            }
            return "Name: " + m_GameObject + "\nmodule: " + module + "\ndistance: " + distance + "\nindex: " + index + "\ndepth: " + depth;
        }
    }
}
