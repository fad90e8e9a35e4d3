// Stand-in for UnityEngine (Unity engine): loads assets from folders on disk, with blank placeholders for missing art (internal).
// <name>.view.json = a prefab (ViewFile); text files = TextAssets; image files = Texture2D, or a Sprite of the whole image;
// <name>.rendertexture = a RenderTexture ({"width","height","depth"}, each optional); font files = Font; sound files = a
// silent AudioClip; <name>.mat = a Material. An untyped load takes the type the file's extension names.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class AssetFiles
    {
        private static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt", ".lua" };
        private static readonly string[] s_imageExtensions = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".psd", ".gif" };

        // The file for path (no extension) under root, matching case-insensitively like Unity; null if none.
        internal static string FindFile(string root, string path, Predicate<string> accept)
        {
            if (root == null || !Directory.Exists(root) || string.IsNullOrEmpty(path))
            {
                return null;
            }
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            string dir = root;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = MatchEntry(Directory.GetDirectories(dir), parts[i]);
                if (dir == null)
                {
                    return null;
                }
            }
            string leaf = parts[parts.Length - 1];
            string best = null;
            foreach (string f in Directory.GetFiles(dir))
            {
                string fn = Path.GetFileName(f);
                if (!accept(fn))
                {
                    continue;
                }
                if (string.Equals(fn, leaf, StringComparison.OrdinalIgnoreCase))
                {
                    return f;
                }
                string stem = fn.EndsWith(ViewFile.Suffix, StringComparison.OrdinalIgnoreCase)
                    ? fn.Substring(0, fn.Length - ViewFile.Suffix.Length)
                    : Path.GetFileNameWithoutExtension(fn);
                if (string.Equals(stem, leaf, StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(stem, leaf, StringComparison.Ordinal) || best == null)
                    {
                        best = f;
                    }
                }
            }
            return best;
        }

        // The path (relative to root, no extension) of the asset called name: name as a path from the folder near
        // (relative to root; null = none) or from root, else the first file anywhere under root whose leaf is name's
        // leaf; null if none.
        internal static string Locate(string root, string name, string near)
        {
            if (root == null || !Directory.Exists(root) || string.IsNullOrEmpty(name))
            {
                return null;
            }
            string rel = name.Replace('\\', '/').Trim('/');
            string ext = Path.GetExtension(rel);
            string stemPath = ext.Length > 0 ? rel.Substring(0, rel.Length - ext.Length) : rel;
            List<string> prefixes = new List<string>();
            if (!string.IsNullOrEmpty(near))
            {
                prefixes.Add(near.Replace('\\', '/').Trim('/') + "/");
            }
            prefixes.Add("");
            foreach (string prefix in prefixes)
            {
                if (FindFile(root, prefix + stemPath, n => true) != null)
                {
                    return prefix + stemPath;
                }
                if (FindFile(root, prefix + rel, n => true) != null)
                {
                    return prefix + rel;
                }
            }
            string leaf = LeafName(rel);
            List<string> files = new List<string>(Directory.GetFiles(root, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (string.Equals(LeafName(file), leaf, StringComparison.OrdinalIgnoreCase))
                {
                    string dir = Path.GetDirectoryName(Path.GetRelativePath(root, file));
                    return string.IsNullOrEmpty(dir) ? leaf : dir.Replace('\\', '/') + "/" + LeafName(file);
                }
            }
            return null;
        }

        private static string MatchEntry(string[] entries, string name)
        {
            string loose = null;
            foreach (string e in entries)
            {
                string n = Path.GetFileName(e);
                if (n == name)
                {
                    return e;
                }
                if (loose == null && string.Equals(n, name, StringComparison.OrdinalIgnoreCase))
                {
                    loose = e;
                }
            }
            return loose;
        }

        internal static bool IsView(string fileName)
        {
            return fileName.EndsWith(ViewFile.Suffix, StringComparison.OrdinalIgnoreCase);
        }

        internal static bool IsText(string fileName)
        {
            if (IsView(fileName))
            {
                return false;
            }
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            return ext.Length == 0 || Array.IndexOf(s_textExtensions, ext) >= 0;
        }

        internal static string LeafName(string path)
        {
            string p = path.Replace('\\', '/').TrimEnd('/');
            int slash = p.LastIndexOf('/');
            string leaf = slash >= 0 ? p.Substring(slash + 1) : p;
            return IsView(leaf) ? leaf.Substring(0, leaf.Length - ViewFile.Suffix.Length) : Path.GetFileNameWithoutExtension(leaf);
        }

        // Loads one asset; prefabs come from view files, text from text files, missing art as a blank placeholder.
        // gameObjects caches the prefab roots so repeated loads of the same path share one.
        internal static Object Load(string root, string path, Type type, Dictionary<string, GameObject> gameObjects)
        {
            if (type == null)
            {
                type = typeof(Object);
            }
            string leaf = LeafName(path);
            bool wantsObject = type == typeof(Object);
            if (type == typeof(GameObject) || wantsObject || typeof(Component).IsAssignableFrom(type))
            {
                string key = (root + "|" + path).ToLowerInvariant();
                GameObject go;
                if (gameObjects == null || !gameObjects.TryGetValue(key, out go) || !Object.IsAlive(go))
                {
                    string view = FindFile(root, path, IsView);
                    Object value = view != null && wantsObject ? ViewFile.LoadValue(view, leaf, root, gameObjects) : null;
                    if (value != null)
                    {
                        return value;
                    }
                    if (view == null && wantsObject)
                    {
                        string file = FindFile(root, path, n => !IsView(n));
                        Type named = file != null ? TypeOfFile(file) : null;
                        if (named != null)
                        {
                            return Load(root, path, named, gameObjects);
                        }
                    }
                    go = view != null ? ViewFile.Load(view, leaf, root, gameObjects) : new GameObject(leaf, true);
                    if (gameObjects != null)
                    {
                        gameObjects[key] = go;
                    }
                }
                if (typeof(Component).IsAssignableFrom(type))
                {
                    Component c = go.GetComponent(type);
                    if (c == null && !type.IsAbstract)
                    {
                        c = go.AddComponent(type);
                    }
                    return c;
                }
                return go;
            }
            if (typeof(TextAsset).IsAssignableFrom(type))
            {
                string file = FindFile(root, path, n => !IsView(n));
                return file != null ? new TextAsset(File.ReadAllBytes(file), leaf) : null;
            }
            if (type.IsAbstract || type.IsInterface || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            Object asset;
            string source = FindFile(root, path, n => !IsView(n));
            if (source != null && IsImage(source) && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(File.ReadAllBytes(source));
                texture.name = leaf;
                // Unity would build a sprite from the texture's import settings (rect, pivot,
                // pixels per unit); here each sprite covers the whole image with its pivot at the
                // centre.
                asset = type == typeof(Sprite) ? Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : texture;
            }
            else if (source != null && type == typeof(RenderTexture))
            {
                JObject size = ReadObject(source);
                asset = new RenderTexture((int?)size["width"] ?? 256, (int?)size["height"] ?? 256, (int?)size["depth"] ?? 24);
            }
            else if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                string json = FindFile(root, path, n => n.EndsWith(".json", StringComparison.OrdinalIgnoreCase) && !IsView(n));
                asset = ScriptableObject.CreateInstance(type, so =>
                {
                    if (json != null)
                    {
                        JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so);
                    }
                });
            }
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
            }
            asset.name = leaf;
            return asset;
        }

        // The asset type an untyped load takes for a file, by its extension as Unity's importers do; null = none.
        private static Type TypeOfFile(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (ext == ".rendertexture")
            {
                return typeof(RenderTexture);
            }
            if (ext == ".ttf" || ext == ".otf")
            {
                return typeof(Font);
            }
            if (ext == ".ogg" || ext == ".wav" || ext == ".mp3")
            {
                return typeof(AudioClip);
            }
            if (ext == ".mat")
            {
                return typeof(Material);
            }
            return IsImage(file) ? typeof(Texture2D) : IsText(file) ? typeof(TextAsset) : null;
        }

        private static bool IsImage(string file)
        {
            return Array.IndexOf(s_imageExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0;
        }

        // A file's JSON object ({} when it holds none).
        private static JObject ReadObject(string file)
        {
            try
            {
                return JObject.Parse(File.ReadAllText(file));
            }
            catch (JsonException)
            {
                return new JObject();
            }
        }

        // Every asset path (relative, no extension) in a folder, for LoadAll.
        internal static List<string> ListFolder(string root, string folder)
        {
            List<string> result = new List<string>();
            string dir = root;
            if (!string.IsNullOrEmpty(folder))
            {
                foreach (string part in folder.Replace('\\', '/').Trim('/').Split('/'))
                {
                    dir = dir != null && Directory.Exists(dir) ? MatchEntry(Directory.GetDirectories(dir), part) : null;
                }
            }
            if (dir == null || !Directory.Exists(dir))
            {
                return result;
            }
            string prefix = string.IsNullOrEmpty(folder) ? "" : folder.Replace('\\', '/').Trim('/') + "/";
            List<string> files = new List<string>(Directory.GetFiles(dir));
            files.Sort(StringComparer.Ordinal);
            foreach (string f in files)
            {
                string stem = LeafName(f);
                if (!result.Contains(prefix + stem))
                {
                    result.Add(prefix + stem);
                }
            }
            return result;
        }
    }
}
