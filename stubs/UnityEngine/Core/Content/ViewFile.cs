// Stand-in for UnityEngine (Unity engine): builds a prefab from a plain view file (internal).
// Format (JSON): {"name":"Root","active":true,"components":["Full.Type.Name"],"children":[{...}]}
// "active" is optional (default true); component types are resolved by name over all loaded assemblies.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    internal static class ViewFile
    {
        internal const string Suffix = ".view.json";

        private sealed class Node
        {
            public string name;
            public bool active = true;
            public List<string> components = new List<string>();
            public List<Node> children = new List<Node>();
        }

        // A prefab root that is not in the scene (it gets no messages until instantiated).
        internal static GameObject Load(string file, string defaultName)
        {
            Node root;
            try
            {
                root = JsonConvert.DeserializeObject<Node>(File.ReadAllText(file));
            }
            catch (JsonException e)
            {
                Debug.LogError("View file " + file + " is not valid: " + e.Message);
                root = null;
            }
            if (root == null)
            {
                root = new Node();
            }
            if (string.IsNullOrEmpty(root.name))
            {
                root.name = defaultName;
            }
            return Build(root, null, file);
        }

        private static GameObject Build(Node node, Transform parent, string file)
        {
            GameObject go = new GameObject(node.name ?? "GameObject", true);
            go.m_activeSelf = node.active;
            if (parent != null)
            {
                go.transform.m_parent = parent;
                parent.m_children.Add(go.transform);
            }
            if (node.components != null)
            {
                foreach (string typeName in node.components)
                {
                    Type t = TypeFinder.Find(typeName);
                    if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract)
                    {
                        Debug.LogWarning("View file " + file + ": no component type '" + typeName + "'");
                        continue;
                    }
                    go.AddComponent(t);
                }
            }
            if (node.children != null)
            {
                foreach (Node child in node.children)
                {
                    if (child != null)
                    {
                        Build(child, go.transform, file);
                    }
                }
            }
            return go;
        }
    }
}
