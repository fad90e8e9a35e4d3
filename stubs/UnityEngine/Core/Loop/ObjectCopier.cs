// Stand-in for UnityEngine (Unity engine): Object.Instantiate's copying of objects and game object trees (internal).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCopier
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            if (srcGo == null)
            {
                return CloneAsset(original);
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> made = new List<GameObject>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(srcGo, null, map, made, pairs);
            copy.name = srcGo.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                CopyFields(p.Key, p.Value, map);
            }

            Transform src = srcGo.transform;
            Transform dst = copy.transform;
            if (parent != null)
            {
                dst.m_parent = parent;
                parent.m_children.Add(dst);
                if (dst is RectTransform)
                {
                    ((RectTransform)dst).anchoredPosition3D = ((RectTransform)src).anchoredPosition3D;
                }
            }
            if (position.HasValue)
            {
                dst.position = position.Value;
                dst.rotation = rotation.Value;
            }
            else if (worldSpace)
            {
                dst.position = src.position;
                dst.rotation = src.rotation;
            }

            foreach (GameObject go in made)
            {
                go.m_constructing = false;
            }
            copy.RefreshTree();
            return srcComp != null ? map[srcComp] : copy;
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> made, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, false);
            dst.m_constructing = true;
            made.Add(dst);
            dst.m_activeSelf = src.m_activeSelf;
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            map[src] = dst;

            Transform st = src.transform;
            Transform dt = st is RectTransform ? Transform.MakeRect(dst) : dst.transform;
            map[st] = dt;
            if (parent != null)
            {
                dt.m_parent = parent;
                parent.m_children.Add(dt);
            }
            dt.m_localRotation = st.m_localRotation;
            dt.m_localScale = st.m_localScale;
            RectTransform srt = st as RectTransform;
            if (srt != null)
            {
                RectTransform drt = (RectTransform)dt;
                drt.anchorMin = srt.anchorMin;
                drt.anchorMax = srt.anchorMax;
                drt.pivot = srt.pivot;
                drt.sizeDelta = srt.sizeDelta;
                drt.anchoredPosition3D = srt.anchoredPosition3D;
            }
            else
            {
                dt.m_localPosition = st.m_localPosition;
            }

            foreach (Component c in src.m_components)
            {
                if (c is Transform || !Object.IsAlive(c))
                {
                    continue;
                }
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = dst;
                nc.hideFlags = c.hideFlags;
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)nc).m_enabled = b.m_enabled;
                }
                dst.m_components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_children)
            {
                CopyTree(child.gameObject, dt, map, made, pairs);
            }
            return dst;
        }

        // Copies a non-scene object (material, sprite, scriptable object, ...): a shallow copy of its fields.
        private static Object CloneAsset(Object original)
        {
            // Only a shallow copy is made here, so lists, arrays and nested [Serializable] objects
            // stay shared with the original, and private fields without [SerializeField] are
            // copied too. Unity's Instantiate builds the copy through serialization instead, so
            // the copy gets its own collections and only serialized fields.
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            for (Type t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (!f.IsInitOnly || !f.FieldType.IsValueType)
                    {
                        f.SetValue(copy, f.GetValue(original));
                    }
                }
            }
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            return copy;
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(Transform) || t == typeof(RectTransform);
        }

        // Copies public and private instance fields; references into the copied tree point at the copies.
        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    if (f.IsLiteral)
                    {
                        continue;
                    }
                    object value;
                    // Private fields without [SerializeField] and [NonSerialized] fields are
                    // copied here too whenever TryConvert accepts their value. Unity's Instantiate
                    // copies only the fields it serializes and leaves the others at the new
                    // component's initial values.
                    if (TryConvert(f.GetValue(src), map, 0, out value))
                    {
                        f.SetValue(dst, value);
                    }
                }
            }
        }

        // Types Unity would serialize: plain values, strings, engine objects, [Serializable] classes of the game,
        // and arrays / List<T> of those.
        private static bool IsCopyable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays and lists nest freely here, so a List<List<T>> or an array of arrays is
            // copied deeply. Unity's serializer does not serialize such nested collections.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsCopyable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsCopyable(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || !t.IsSerializable || t.IsGenericType)
            {
                return false;
            }
            return t.Namespace == null || !t.Namespace.StartsWith("System");
        }

        // A new [Serializable] value as Unity's serializer makes one: by its parameterless constructor, else (a class
        // with constructors that take arguments only) without running one.
        internal static object NewSerialized(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        // Values Unity would serialize are copied (collections and [Serializable] classes deeply, references into
        // the copied tree re-pointed); others (delegates, dictionaries, plain classes) keep the new object's own value.
        private static bool TryConvert(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            // A null [Serializable] class field stays null in the copy here, while Unity's
            // serializer gives such a field a new default instance.
            if (value == null)
            {
                return true;
            }
            if (value is Object)
            {
                Object mapped;
                if (map.TryGetValue((Object)value, out mapped))
                {
                    result = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return true;
            }
            if (depth > 8 || !IsCopyable(type))
            {
                return false;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    if (TryConvert(array.GetValue(i), map, depth + 1, out item))
                    {
                        copy.SetValue(item, i);
                    }
                }
                result = copy;
                return true;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object element in list)
                {
                    object item;
                    copy.Add(TryConvert(element, map, depth + 1, out item) ? item : null);
                }
                result = copy;
                return true;
            }
            // The clone takes the value's runtime type, so a derived object in a field of a base
            // type stays derived. Unity's serializer, without [SerializeReference], stores it as
            // the field's declared type.
            object clone = NewSerialized(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(FieldFlags))
                {
                    object item;
                    if (!f.IsLiteral && TryConvert(f.GetValue(value), map, depth + 1, out item))
                    {
                        f.SetValue(clone, item);
                    }
                }
            }
            result = clone;
            return true;
        }
    }
}
