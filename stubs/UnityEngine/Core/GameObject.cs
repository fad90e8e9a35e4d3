// Stand-in for UnityEngine (Unity engine): GameObject, a named, activatable holder of components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_isAsset;          // a loaded prefab: not in the scene, gets no messages
        internal bool m_constructing;     // being copied by Instantiate: messages wait
        internal int m_sceneHandle;       // scene of a root object
        internal Transform m_transform;
        private string m_name;
        private string m_tag = "Untagged";
        private int m_layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool asset)
        {
            m_name = name ?? "";
            m_isAsset = asset;
            Transform t = new Transform();
            t.m_gameObject = this;
            m_transform = t;
            m_components.Add(t);
            if (!asset)
            {
                m_sceneHandle = SceneManager.ActiveHandle;
                SceneObjects.Add(this);
            }
        }

        internal override string GetName()
        {
            return m_name;
        }

        internal override void SetName(string value)
        {
            m_name = value ?? "";
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public Scene scene
        {
            get { return m_isAsset ? default(Scene) : new Scene(m_transform.root.m_gameObject.m_sceneHandle); }
        }

        public string tag
        {
            get { return m_tag; }
            // Any string is accepted as a tag here, with null becoming "Untagged"; Unity throws
            // when the tag is not defined in the project's tag list.
            set { m_tag = value ?? "Untagged"; }
        }

        /// <summary>
        /// An undefined tag simply gives false in this stub, unlike Unity, which reports an error
        /// for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_tag == tag;
        }

        public int layer
        {
            get { return m_layer; }
            // Any int is stored as the layer here; Unity accepts only layers 0 to 31 and logs an
            // error for others.
            set { m_layer = value; }
        }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed)
                {
                    return false;
                }
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        // True when this object lives in the scene and is not being built by Instantiate.
        internal bool IsLive
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    GameObject go = t.m_gameObject;
                    if (go.m_isAsset || go.m_constructing)
                    {
                        return false;
                    }
                }
                return !m_destroyed;
            }
        }

        [Obsolete("GameObject.active is obsolete. Use GameObject.SetActive(), GameObject.activeSelf or GameObject.activeInHierarchy.")]
        public bool active
        {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed)
            {
                return;
            }
            m_activeSelf = value;
            RefreshTree();
        }

        // Brings every behaviour in this subtree in line with its active/enabled state (Awake, OnEnable, OnDisable).
        internal void RefreshTree()
        {
            if (m_destroyed)
            {
                return;
            }
            Component[] comps = m_components.ToArray();
            foreach (Component c in comps)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.RefreshState();
                }
            }
            Transform[] children = m_transform.m_children.ToArray();
            foreach (Transform child in children)
            {
                if (Object.IsAlive(child))
                {
                    child.m_gameObject.RefreshTree();
                }
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return Transform.MakeRect(this);
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogWarning("The component " + componentType.Name + " can't be added because " + name + " already contains the same component.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (needed != null && GetComponent(needed) == null)
                    {
                        AddComponent(needed);
                    }
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            m_components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.RefreshState();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T && Object.IsAlive(c))
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && Object.IsAlive(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in m_components)
            {
                if ((c.GetType().Name == type || c.GetType().FullName == type) && Object.IsAlive(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_components)
            {
                if (c is T && Object.IsAlive(c))
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> result = new List<Component>();
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && Object.IsAlive(c))
                {
                    result.Add(c);
                }
            }
            return result.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component[] all = GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInChildren(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(this, includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> result = new List<Component>();
            CollectInChildren(this, includeInactive, result);
            return result.FindAll(c => type.IsInstanceOfType(c)).ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> results)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_components)
            {
                if (c is T && Object.IsAlive(c))
                {
                    results.Add((T)(object)c);
                }
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                CollectInChildren(child.m_gameObject, includeInactive, results);
            }
        }

        public T GetComponentInParent<T>()
        {
            T[] all = GetComponentsInParent<T>(false);
            return all.Length > 0 ? all[0] : default(T);
        }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.activeInHierarchy)
                {
                    Component c = t.m_gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            GetComponentsInParent(includeInactive, result);
            return result.ToArray();
        }

        public void GetComponentsInParent<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.m_gameObject.m_components)
                {
                    if (c is T && Object.IsAlive(c))
                    {
                        results.Add((T)(object)c);
                    }
                }
            }
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && Object.IsAlive(mb) && Messages.Send(mb, methodName, value))
                {
                    received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        /// <summary>
        /// The options argument is ignored and every level is sent with DontRequireReceiver, so no
        /// error is ever logged here; Unity logs one under RequireReceiver when nothing receives
        /// the message.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                t.m_gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
            }
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        /// <summary>
        /// The options argument is not used for the result: this object and each child are sent
        /// with DontRequireReceiver, so no error is ever logged here, unlike Unity under
        /// RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            }
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            if (name.IndexOf('/') >= 0)
            {
                bool rooted = name[0] == '/';
                string path = rooted ? name.Substring(1) : name;
                int slash = path.IndexOf('/');
                string first = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject go in SceneObjects.All())
                {
                    if (go.name != first || !go.activeInHierarchy || (rooted && go.m_transform.m_parent != null))
                    {
                        continue;
                    }
                    if (slash < 0)
                    {
                        return go;
                    }
                    Transform t = go.m_transform.Find(path.Substring(slash + 1));
                    if (t != null && t.gameObject.activeInHierarchy)
                    {
                        return t.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in SceneObjects.All())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in SceneObjects.All())
            {
                if (go.m_tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }

        // ---- destruction ----

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            // children first, as Unity tears the tree down
            foreach (Transform child in m_transform.m_children.ToArray())
            {
                child.m_gameObject.DestroyNow();
            }
            for (int i = m_components.Count - 1; i >= 0; i--)
            {
                Component c = m_components[i];
                if (!(c is Transform))
                {
                    c.DestroyNow();
                }
            }
            m_destroyed = true;
            m_transform.m_destroyed = true;
            if (m_transform.m_parent != null)
            {
                m_transform.m_parent.m_children.Remove(m_transform);
                m_transform.m_parent = null;
            }
            SceneObjects.Remove(this);
        }
    }
}
