// Stand-in for UnityEngine (Unity engine): builds prefabs and scene content from plain view files, standing in for
// Unity's serialized prefab and scene data (internal). Format (JSON; every key optional):
//   node      = {"name":"X","active":true,"tag":"MainCamera","layer":"Water","position":[x,y,z],"rotation":[ex,ey,ez],
//                "scale":[x,y,z],"components":[component,...],"children":[node,...]}   (position/rotation/scale local)
//   component = "Full.Type.Name" | {"type":"Full.Type.Name","fields":{"name":value,...},"clips":[clip,...]}
//   clip      = {"name":"Open","length":0.5,"wrapMode":"Loop","events":[{"time":0.5,"functionName":"F"}],
//                "shows":["Child/Path"],"hides":["Child/Path"]}
//               (on UnityEngine.Animation; the first is the default clip; wrapMode, events, shows and hides optional;
//               shows/hides: objects by path from the animated node, switched on/off when the clip is played, off/on
//               when it is played backwards. On UnityEngine.Animator: its controller's clips, a state playing the clip
//               of its name)
//   value     = number | bool | string (enums by name, LayerMask by layer names) | [numbers] (Vector2/3/4, Vector2Int/3Int,
//               Color, Color32, Quaternion as x,y,z,w or euler x,y,z, Rect x,y,w,h, Bounds centre+size)
//             | {"ref":"Child/Path"} a node by path from the file's root ("" = the root), as the field's type: GameObject,
//               Transform, or that component on the node ("type":"Full.Name" picks another component type)
//             | {"asset":"Name"} an asset of the field's type: by path or leaf name beside the file (its bundle or
//               Resources folder tree), then in Resources
//             | {"type":"Full.Name","fields":{...}} a new ScriptableObject or plain value ({"fields":{...}} or a bare
//               object: of the field's own type) | [value,...] a list or array
// A scene file is {"children":[node,...]}: each child is a root object and ref paths start with a root's name.
// A file whose root is a value ({"type":"Full.Name","fields":{...}}, no node) is one asset of that type, as an untyped
// load of a ScriptableObject asset (a Spine SkeletonDataAsset) gives it.
// A key names a field as the code or the inspector does: the field, else a settable property, else its m_/_ backing
// field (ScrollRect "content" sets m_Content). Values are set top-down (a node's fields, then its transform values,
// then its children), all before any Awake; Instantiate copies them like any field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal sealed class ViewFile
    {
        internal const string Suffix = ".view.json";

        private const BindingFlags MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Files being built (a view whose asset is itself would never end).
        private static readonly HashSet<string> s_building = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private sealed class Pending
        {
            internal GameObject go;
            internal JObject node;
            internal readonly List<KeyValuePair<Component, JObject>> fields = new List<KeyValuePair<Component, JObject>>();
        }

        private readonly string m_file;
        private readonly string m_root;
        private readonly string m_near;
        private readonly Dictionary<string, GameObject> m_prefabs;
        private readonly List<Transform> m_tops = new List<Transform>();
        private readonly List<Pending> m_pending = new List<Pending>();
        private bool m_isScene;

        // root: the folder the file's assets are looked up in (its bundle or Resources folder; null = none);
        // prefabs: the cache prefab assets are shared through.
        private ViewFile(string file, string root, Dictionary<string, GameObject> prefabs)
        {
            m_file = file;
            m_root = root;
            m_prefabs = prefabs;
            if (root != null)
            {
                string dir = Path.GetRelativePath(Path.GetFullPath(root), Path.GetDirectoryName(Path.GetFullPath(file)));
                m_near = dir == "." || dir.StartsWith("..") ? null : dir.Replace('\\', '/');
            }
        }

        private static JObject Read(string file)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(file));
            }
            catch (JsonException e)
            {
                Debug.LogError("View file " + file + " is not valid: " + e.Message);
                return new JObject();
            }
        }

        // A prefab root that is not in the scene (it gets no messages until instantiated).
        internal static GameObject Load(string file, string defaultName, string root, Dictionary<string, GameObject> prefabs)
        {
            if (!s_building.Add(file))
            {
                Debug.LogError("View file " + file + " refers to itself as an asset");
                return new GameObject(defaultName, true);
            }
            try
            {
                JObject json = Read(file);
                if (string.IsNullOrEmpty((string)json["name"]))
                {
                    json["name"] = defaultName;
                }
                ViewFile view = new ViewFile(file, root, prefabs);
                GameObject go = view.Build(json, null);
                view.m_tops.Add(go.transform);
                view.Apply();
                return go;
            }
            finally
            {
                s_building.Remove(file);
            }
        }

        // A file whose root is a value ({"type":"Full.Name","fields":{...}}) rather than a node holds one asset of that
        // type (a ScriptableObject such as a Spine SkeletonDataAsset); null when the root is a node.
        internal static Object LoadValue(string file, string defaultName, string root, Dictionary<string, GameObject> prefabs)
        {
            JObject json = Read(file);
            if (json["type"] == null)
            {
                return null;
            }
            if (json["name"] == null)
            {
                json["name"] = defaultName;
            }
            return new ViewFile(file, root, prefabs).NewValue(json, typeof(Object)) as Object;
        }

        // Builds a scene file's children as root objects of the scene, then wakes them (Awake, OnEnable) in order.
        internal static void LoadScene(string file, int sceneHandle)
        {
            ViewFile view = new ViewFile(file, Path.GetDirectoryName(Path.GetFullPath(file)), null);
            view.m_isScene = true;
            JToken children = Read(file)["children"];
            List<GameObject> roots = new List<GameObject>();
            foreach (JToken child in Items(children))
            {
                if (child is JObject)
                {
                    GameObject go = view.Build((JObject)child, null);
                    roots.Add(go);
                    view.m_tops.Add(go.transform);
                }
            }
            view.Apply();
            foreach (Pending p in view.m_pending)
            {
                p.go.m_isAsset = false;
                p.go.m_sceneHandle = sceneHandle;
                SceneObjects.Add(p.go);
            }
            foreach (GameObject go in roots)
            {
                go.RefreshTree();
            }
        }

        // ---- building ----

        private GameObject Build(JObject node, Transform parent)
        {
            GameObject go = new GameObject((string)node["name"] ?? "GameObject", true);
            go.m_activeSelf = (bool?)node["active"] ?? true;
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (node["tag"] != null)
            {
                go.tag = (string)node["tag"];
            }
            JToken layer = node["layer"];
            if (layer != null)
            {
                int index = layer.Type == JTokenType.Integer ? (int)layer : LayerMask.NameToLayer((string)layer);
                if (index < 0)
                {
                    Warn("no layer '" + layer + "'");
                }
                go.layer = Math.Max(0, index);
            }
            Pending pending = new Pending();
            pending.go = go;
            pending.node = node;
            m_pending.Add(pending);
            foreach (JToken entry in Items(node["components"]))
            {
                JObject spec = entry as JObject;
                string typeName = spec != null ? (string)spec["type"] : (string)entry;
                Type t = TypeFinder.Find(typeName);
                if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                {
                    Warn("no component type '" + typeName + "'");
                    continue;
                }
                Component c = go.AddComponent(t);
                if (c == null || spec == null)
                {
                    continue;
                }
                if (spec["fields"] is JObject)
                {
                    pending.fields.Add(new KeyValuePair<Component, JObject>(c, (JObject)spec["fields"]));
                }
                if (spec["clips"] != null)
                {
                    AddClips(c, spec["clips"]);
                }
            }
            foreach (JToken child in Items(node["children"]))
            {
                if (child is JObject)
                {
                    Build((JObject)child, go.transform);
                }
            }
            return go;
        }

        private static IEnumerable<JToken> Items(JToken list)
        {
            return list is JArray ? (IEnumerable<JToken>)list : new JToken[0];
        }

        private void AddClips(Component owner, JToken clips)
        {
            Animation animation = owner as Animation;
            Animator animator = owner as Animator;
            if (animation == null && animator == null)
            {
                Warn("\"clips\" belong on UnityEngine.Animation or UnityEngine.Animator");
                return;
            }
            List<AnimationClip> made = new List<AnimationClip>();
            foreach (JToken entry in Items(clips))
            {
                JObject c = entry as JObject;
                if (c == null)
                {
                    continue;
                }
                AnimationClip clip = new AnimationClip();
                clip.name = (string)c["name"] ?? "";
                clip.length = (float?)c["length"] ?? 0f;
                if (c["wrapMode"] != null)
                {
                    clip.wrapMode = (WrapMode)Convert(c["wrapMode"], typeof(WrapMode));
                }
                clip.m_Shows = Items(c["shows"]).Select(t => (string)t).ToArray();
                clip.m_Hides = Items(c["hides"]).Select(t => (string)t).ToArray();
                foreach (JToken e in Items(c["events"]))
                {
                    AnimationEvent evt = new AnimationEvent();
                    evt.time = (float?)e["time"] ?? 0f;
                    evt.functionName = (string)e["functionName"] ?? "";
                    clip.AddEvent(evt);
                }
                made.Add(clip);
                if (animation != null) animation.AddClip(clip, clip.name);
            }
            if (animator != null) animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = made.ToArray() };
        }

        // Sets the fields and transform values of every node, parents before children.
        private void Apply()
        {
            foreach (Pending p in m_pending)
            {
                foreach (KeyValuePair<Component, JObject> f in p.fields)
                {
                    SetMembers(f.Key, f.Value);
                }
                Transform t = p.go.transform;
                if (p.node["position"] != null)
                {
                    t.localPosition = (Vector3)Convert(p.node["position"], typeof(Vector3));
                }
                if (p.node["rotation"] != null)
                {
                    t.localEulerAngles = (Vector3)Convert(p.node["rotation"], typeof(Vector3));
                }
                if (p.node["scale"] != null)
                {
                    t.localScale = (Vector3)Convert(p.node["scale"], typeof(Vector3));
                }
            }
        }

        // ---- fields ----

        private void SetMembers(object target, JObject fields)
        {
            foreach (JProperty p in fields.Properties())
            {
                SetMember(target, p.Name, p.Value);
            }
        }

        private void SetMember(object target, string key, JToken value)
        {
            Type type = target.GetType();
            FieldInfo field = FindField(type, key);
            PropertyInfo property = field == null ? FindProperty(type, key) : null;
            if (field == null && property == null)
            {
                string cap = key.Length > 0 ? char.ToUpperInvariant(key[0]) + key.Substring(1) : key;
                field = FindField(type, "m_" + cap) ?? FindField(type, "m_" + key) ?? FindField(type, "_" + key);
            }
            if (field == null && property == null)
            {
                Warn(type.FullName + " has no field or property '" + key + "'");
                return;
            }
            Type memberType = field != null ? field.FieldType : property.PropertyType;
            object converted = Convert(value, memberType);
            if (converted == null && memberType.IsValueType)
            {
                return;
            }
            try
            {
                if (field != null)
                {
                    field.SetValue(target, converted);
                }
                else
                {
                    property.SetValue(target, converted);
                }
            }
            catch (Exception e)
            {
                Warn(type.FullName + "." + key + " can't be set: " + (e.InnerException ?? e).Message);
            }
        }

        private static FieldInfo FindField(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, MemberFlags);
                if (f != null && !f.IsLiteral && !f.IsInitOnly)
                {
                    return f;
                }
            }
            return null;
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(MemberFlags))
                {
                    if (p.Name == name && p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null)
                    {
                        return p;
                    }
                }
            }
            return null;
        }

        // The JSON value as the member's type; null (with a warning) when it can't be.
        private object Convert(JToken v, Type type)
        {
            if (v == null || v.Type == JTokenType.Null)
            {
                return null;
            }
            try
            {
                JObject obj = v as JObject;
                if (obj != null)
                {
                    if (obj["ref"] != null)
                    {
                        return Reference((string)obj["ref"], obj["type"] != null ? TypeFinder.Find((string)obj["type"]) : type, type);
                    }
                    if (obj["asset"] != null)
                    {
                        return FindAsset((string)obj["asset"], type);
                    }
                    return NewValue(obj, type);
                }
                if (type == typeof(LayerMask))
                {
                    return v.Type == JTokenType.Integer ? (LayerMask)(int)v : (LayerMask)LayerMask.GetMask(LayerNames(v));
                }
                if (v is JArray && ((JArray)v).Count > 0 && IsNumber(((JArray)v)[0]))
                {
                    object vector = Vector((JArray)v, type);
                    if (vector != null)
                    {
                        return vector;
                    }
                }
                if (v is JArray)
                {
                    return List((JArray)v, type);
                }
                if (type.IsEnum)
                {
                    return v.Type == JTokenType.String ? Enum.Parse(type, (string)v, true) : Enum.ToObject(type, (long)v);
                }
                if (type == typeof(string))
                {
                    return (string)v;
                }
                return v.ToObject(type);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException || e is JsonException || e is OverflowException)
            {
                Warn("value " + v.ToString(Formatting.None) + " is no " + type.Name + ": " + e.Message);
                return null;
            }
        }

        private static bool IsNumber(JToken t)
        {
            return t.Type == JTokenType.Integer || t.Type == JTokenType.Float;
        }

        private static string[] LayerNames(JToken v)
        {
            List<string> names = new List<string>();
            foreach (JToken t in v is JArray ? (IEnumerable<JToken>)v : new JToken[] { v })
            {
                names.AddRange(((string)t).Split(','));
            }
            return names.ConvertAll(n => n.Trim()).ToArray();
        }

        // Vectors, colours, rotations and rectangles from a list of numbers; null for other types.
        private static object Vector(JArray a, Type type)
        {
            float[] n = new float[Math.Max(6, a.Count)];
            for (int i = 0; i < a.Count; i++)
            {
                n[i] = (float)a[i];
            }
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Vector4)) return new Vector4(n[0], n[1], n[2], n[3]);
            if (type == typeof(Vector2Int)) return new Vector2Int((int)n[0], (int)n[1]);
            if (type == typeof(Vector3Int)) return new Vector3Int((int)n[0], (int)n[1], (int)n[2]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], a.Count > 3 ? n[3] : 1f);
            if (type == typeof(Color32)) return new Color32((byte)n[0], (byte)n[1], (byte)n[2], a.Count > 3 ? (byte)n[3] : (byte)255);
            if (type == typeof(Quaternion)) return a.Count == 3 ? Quaternion.Euler(n[0], n[1], n[2]) : new Quaternion(n[0], n[1], n[2], n[3]);
            if (type == typeof(Rect)) return new Rect(n[0], n[1], n[2], n[3]);
            if (type == typeof(Bounds)) return new Bounds(new Vector3(n[0], n[1], n[2]), new Vector3(n[3], n[4], n[5]));
            return null;
        }

        private object List(JArray a, Type type)
        {
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && typeof(IList).IsAssignableFrom(type) ? type.GetGenericArguments()[0] : null;
            if (element == null)
            {
                Warn("a list is no " + type.Name);
                return null;
            }
            IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
            foreach (JToken t in a)
            {
                object item = Convert(t, element);
                items.Add(item == null && element.IsValueType ? Activator.CreateInstance(element) : item);
            }
            if (!type.IsArray)
            {
                return type.IsAssignableFrom(items.GetType()) ? items : Fill((IList)Activator.CreateInstance(type), items);
            }
            Array array = Array.CreateInstance(element, items.Count);
            items.CopyTo(array, 0);
            return array;
        }

        private static IList Fill(IList target, IList items)
        {
            foreach (object o in items)
            {
                target.Add(o);
            }
            return target;
        }

        // {"type":..,"fields":..}: a new ScriptableObject (woken after its fields are set, as a loaded asset is) or plain value.
        private object NewValue(JObject obj, Type type)
        {
            Type t = obj["type"] != null ? TypeFinder.Find((string)obj["type"]) : type;
            if (t == null || !type.IsAssignableFrom(t) || t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject))
            {
                Warn("can't make a " + ((string)obj["type"] ?? type.Name) + " for a " + type.Name);
                return null;
            }
            JObject fields = obj["fields"] as JObject ?? (obj["type"] == null ? obj : new JObject());
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return ScriptableObject.CreateInstance(t, so =>
                {
                    so.name = (string)obj["name"] ?? t.Name;
                    SetMembers(so, fields);
                });
            }
            object value = ObjectCopier.NewSerialized(t);
            if (value is Object && obj["name"] != null)
            {
                ((Object)value).name = (string)obj["name"];
            }
            SetMembers(value, fields);
            return value;
        }

        // ---- references and assets ----

        private Transform Node(string path)
        {
            path = (path ?? "").Trim('/');
            if (!m_isScene)
            {
                return path.Length == 0 ? m_tops[0] : m_tops[0].Find(path);
            }
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (Transform top in m_tops)
            {
                if (top.name == first)
                {
                    return slash < 0 ? top : top.Find(path.Substring(slash + 1));
                }
            }
            return null;
        }

        private object Reference(string path, Type wanted, Type fieldType)
        {
            Transform node = Node(path);
            if (node == null)
            {
                Warn("no node '" + path + "'");
                return null;
            }
            object found = null;
            if (wanted == typeof(GameObject) || wanted == typeof(Object))
            {
                found = node.gameObject;
            }
            else if (wanted != null && typeof(Component).IsAssignableFrom(wanted))
            {
                found = node.gameObject.GetComponent(wanted);
            }
            if (found == null || !fieldType.IsInstanceOfType(found))
            {
                Warn("node '" + path + "' has no " + (wanted != null ? wanted.Name : "such component") + " for a " + fieldType.Name);
                return null;
            }
            return found;
        }

        private object FindAsset(string name, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type))
            {
                Warn("asset '" + name + "' is no " + type.Name);
                return null;
            }
            string rel = AssetFiles.Locate(m_root, name, m_near);
            if (rel != null)
            {
                return AssetFiles.Load(m_root, rel, type, m_prefabs);
            }
            rel = AssetFiles.Locate(Resources.Root, name, null);
            if (rel == null)
            {
                Warn("no asset '" + name + "' beside it or in Resources");
            }
            return Resources.Load(rel ?? name, type);
        }

        private void Warn(string message)
        {
            Debug.LogWarning("View file " + m_file + ": " + message);
        }
    }
}
