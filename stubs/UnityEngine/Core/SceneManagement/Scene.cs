// Stand-in for UnityEngine (Unity engine): Scene, a handle to a loaded scene (its root objects are those SceneManager
// built from the scene's view file and those made while it was active).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public int handle
        {
            get { return m_Handle; }
        }

        public string name
        {
            get { return SceneManager.NameOf(m_Handle); }
        }

        public string path
        {
            // The path is built from the name under Assets/Scenes; in Unity it is the real asset
            // path of the scene file.
            get { return IsValid() ? "Assets/Scenes/" + name + ".unity" : null; }
        }

        public int buildIndex
        {
            get { return SceneManager.BuildIndexOf(m_Handle); }
        }

        public bool isLoaded
        {
            get { return SceneManager.IsLoaded(m_Handle); }
        }

        public bool isDirty
        {
            // This is always false in this stub, while in Unity it is true when the scene has
            // unsaved changes in the Editor.
            get { return false; }
        }

        public int rootCount
        {
            get { return GetRootGameObjects().Length; }
        }

        public bool IsValid()
        {
            return m_Handle != 0 && SceneManager.NameOf(m_Handle) != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> roots = new List<GameObject>();
            GetRootGameObjects(roots);
            return roots.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (GameObject go in SceneObjects.Roots())
            {
                if (go.m_sceneHandle == m_Handle)
                {
                    rootGameObjects.Add(go);
                }
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle == rhs.m_Handle;
        }

        public static bool operator !=(Scene lhs, Scene rhs)
        {
            return lhs.m_Handle != rhs.m_Handle;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }
}
