// Stand-in for UnityEngine (Unity engine): the list of game objects living in the scene (internal bookkeeping).
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SceneObjects
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();

        internal static void Add(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Remove(GameObject go)
        {
            s_objects.Remove(go);
        }

        // A copy, so callers may create or destroy objects while walking it.
        internal static GameObject[] All()
        {
            return s_objects.ToArray();
        }

        internal static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (go.m_transform.m_parent == null)
                {
                    roots.Add(go);
                }
            }
            return roots;
        }

        internal static int RootIndex(GameObject go)
        {
            return Roots().IndexOf(go);
        }
    }
}
