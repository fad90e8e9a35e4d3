/*
 * Offers static load and unload calls that forward to AssetObtainer.instance, adding name-keyed
 * caches kept on the Singleton<AssetManager> instance. Atlases, single sprites, audio clips,
 * textures, fonts, text assets and materials are cached, so a later call with the same name
 * returns the cached object without loading again. Game objects, scriptable objects, configs and
 * generic loads pass straight through uncached. The unload methods call AssetObtainer.Unload with
 * the same name used to load and then clear the matching cache. Dispose destroys the atlas objects
 * and disposes AssetObtainer.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System;

namespace Summoner
{
    /// <summary>
    /// 游戏资源管理
    /// 游戏运行时缓存资源..主要目的是为了快速加载一些公用资源
    /// 当内存告警后应该执行清空缓存..m_**2asset.Clear();
    /// </summary>
    public class AssetManager : Singleton<AssetManager> ,IDisposable
    {
        public static void Init(Action callback)
        {
            // Wraps the callback so that a null callback is tolerated when initialization
            // completes.
            AssetObtainer.instance.Init(() => { if (callback != null) callback(); });
        }
        //加载GameObject并实例化
        public static GameObject LoadGameObjectSync(string name)
        {
            // Not cached, so every call goes to AssetObtainer. A result that is not a GameObject
            // yields null and a warning naming its actual type, or "null".
            UnityEngine.Object obj = AssetObtainer.instance.LoadAssetSync(name);
            if (obj is GameObject)
                return (GameObject)obj;

            Debug.LogWarning(name + " - " + (obj == null ? "null" : obj.GetType().ToString()));
            return null;
        }
        //对象池化加载GameObject
        public static GameObject LoadGameObjectPooledSync(string name,bool active = true)
        {
            // A hard cast, so a result that is not a GameObject throws InvalidCastException
            // instead of returning null; a null result passes through as null.
            return (GameObject)AssetObtainer.instance.LoadAssetPooledSync(name, active);
        }
        //加载AudioClip
        public static AudioClip LoadAudioClipSync(string name)
        {
            // Caches whatever the as-cast produces, null included, so a name that failed to load
            // keeps returning null without a retry until UnloadAudioClip removes it.
            if (!Singleton<AssetManager>.Instance._name2audio.ContainsKey(name))
            {
                AudioClip clip = AssetObtainer.instance.LoadAssetSync(name) as AudioClip;
                Singleton<AssetManager>.Instance._name2audio[name] = clip;
            }
            return Singleton<AssetManager>.Instance._name2audio[name];
        }
        /// <summary>
        /// 切片图集,使用时可以多参使用.也可以生成单资源prefab读取..LoadGameObject
        /// </summary>
        /// <param name="atlasName">图集名</param>
        /// <returns></returns>
        public static AtlasObject LoadAtlasSync(string atlasName)
        {
            // Built once per name as a new AtlasObject ScriptableObject holding only the Sprite
            // elements of the loaded objects. A null load still caches an empty atlas under that
            // name.
            if (!Singleton<AssetManager>.Instance._name2atlas.ContainsKey(atlasName))
            {
                UnityEngine.Object[] objs = AssetObtainer.instance.LoadAssetsSync(atlasName);

                AtlasObject ret = ScriptableObject.CreateInstance<AtlasObject>();
                ret.AtlasName = atlasName;

                if (objs != null)
                {
                    foreach (UnityEngine.Object obj in objs)
                    {
                        if (obj is Sprite)
                        {
                            Sprite sp = obj as Sprite;
                            ret.tileSprites.Add(sp);
                        }
                    }
                }

                Singleton<AssetManager>.Instance._name2atlas[atlasName] = ret;
            }

            return Singleton<AssetManager>.Instance._name2atlas[atlasName];
        }
        /// <summary>
        /// 加载单张图
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static Sprite LoadSpriteSync(string name)
        {
            // Wraps the whole texture in a new sprite pivoted at its centre at 100 pixels per
            // unit; a 256×128 texture gives rect (0,0,256,128), which is 2.56×1.28 world units. On
            // failure the error is logged and nothing is cached, so the next call tries again.
            if (!Singleton<AssetManager>.Instance._name2sprite.ContainsKey(name))
            {
                Texture2D tex2d = AssetObtainer.instance.LoadAssetSync(name) as Texture2D;
                if (tex2d == null)
                {
                    UDebug.LogError(string.Format("Load Sprite {0} failed !", name));
                    return null;
                }
                Sprite sp2d = Sprite.Create(tex2d, new Rect(0,0,tex2d.width,tex2d.height), new Vector2(0.5f,0.5f),100 );
                Singleton<AssetManager>.Instance._name2sprite[name] = sp2d;
            }

            return Singleton<AssetManager>.Instance._name2sprite[name];
        }
        /// <summary>
        /// 获取图片,获取图片前需要先加载图集!!!
        /// </summary>
        /// <param name="atlasName">图集名</param>
        /// <param name="name">切图名</param>
        /// <returns></returns>
        public static Sprite FetchSpriteSync(string atlasName, string name)
        {
            // Loads and caches the atlas on first use when it is missing, then leaves the lookup
            // of the slice name to AtlasObject.GetSprite.
            if (!Singleton<AssetManager>.Instance._name2atlas.ContainsKey(atlasName))
            {
                LoadAtlasSync(atlasName);
            }

            return Singleton<AssetManager>.Instance._name2atlas[atlasName].GetSprite(name);
        }
        /// <summary>
        /// Destroys the AtlasObject and drops its cache entry without calling AssetObtainer.Unload;
        /// a name that is not cached is ignored.
        /// </summary>
        public static void DeleteSpriteAtlas(string atlasName)
        {
            if (Singleton<AssetManager>.Instance._name2atlas.ContainsKey(atlasName))
            {
                GameObject.Destroy(Singleton<AssetManager>.Instance._name2atlas[atlasName]);
                Singleton<AssetManager>.Instance._name2atlas.Remove(atlasName);
            }
        }

        //加载配置
        public static string LoadConfigSync( string name, string ext = ".txt")
        {
            // Not cached; ".txt" is used when no extension is given.
            return AssetObtainer.instance.LoadConfigSync(name,ext);
        }

        /// <summary>
        /// Only non-null textures are cached, so a name that fails to load is tried again on every
        /// call. Fonts, text assets and materials below follow the same pattern.
        /// </summary>
        public static Texture2D LoadTextureSync(string name)
        {
            if (Singleton<AssetManager>.Instance._name2texture.ContainsKey(name))
                return Singleton<AssetManager>.Instance._name2texture[name];

            Texture2D tex2d = AssetObtainer.instance.LoadAssetSync(name) as Texture2D;
            if (tex2d != null)
            {
                Singleton<AssetManager>.Instance._name2texture[name] = tex2d;
                return Singleton<AssetManager>.Instance._name2texture[name];
            }

            return null;
        }

        public static Font LoadFontSync(string name)
        {
            if (Singleton<AssetManager>.Instance._name2font.ContainsKey(name))
                return Singleton<AssetManager>.Instance._name2font[name];

            Font fontAsset = AssetObtainer.instance.LoadAssetSync(name) as Font;
            if (fontAsset != null)
            {
                Singleton<AssetManager>.Instance._name2font[name] = fontAsset;
                return Singleton<AssetManager>.Instance._name2font[name];
            }

            return null;
        }

        public static TextAsset LoadTextAssetSync(string name)
        {
            if (Singleton<AssetManager>.Instance._name2textAsset.ContainsKey(name))
                return Singleton<AssetManager>.Instance._name2textAsset[name];

            TextAsset textAsset = AssetObtainer.instance.LoadAssetSync(name) as TextAsset;
            if (textAsset != null)
            {
                Singleton<AssetManager>.Instance._name2textAsset[name] = textAsset;
                return Singleton<AssetManager>.Instance._name2textAsset[name];
            }

            return null;
        }

        public static Material LoadMaterialSync(string name)
        {
            if (Singleton<AssetManager>.Instance._name2material.ContainsKey(name))
                return Singleton<AssetManager>.Instance._name2material[name];

            Material material = AssetObtainer.instance.LoadAssetSync(name) as Material;
            if (material != null)
            {
                Singleton<AssetManager>.Instance._name2material[name] = material;
                return Singleton<AssetManager>.Instance._name2material[name];
            }

            return null;
        }

        public static ScriptableObject LoadScriptableObjectSync(string name)
        {
            // Hard cast and no cache; a non-ScriptableObject result throws InvalidCastException.
            return (ScriptableObject)AssetObtainer.instance.LoadAssetSync(name);
        }

        /// <summary>
        /// 快速加载Unity对象资源..
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T LoadAssetSync<T>(string name) where T : UnityEngine.Object
        {
            // No cache and no type filtering; a loaded object of a different type throws
            // InvalidCastException at the cast.
            return (T)AssetObtainer.instance.LoadAssetSync(name);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="obj"></param>
        public static void DeleteAsset(UnityEngine.Object obj)
        {
            // Leaves the name caches alone, so any cache entry holding this object is not removed
            // here.
            AssetObtainer.instance.DeleteAsset(obj);
        }

        /// <summary>
        /// Calls AssetObtainer.Unload with true as the second argument, then removes the entry, but
        /// only for cached names; any other name just logs a warning.
        /// </summary>
        public static void UnloadTexture(string name)
        {
            if (Singleton<AssetManager>.Instance._name2texture.ContainsKey(name))
            {
                AssetObtainer.instance.Unload(name, true);
                Singleton<AssetManager>.Instance._name2texture.Remove(name);
            }
            else
            {
                UDebug.LogWarning(string.Format("There are no Texture {0} to unload", name));
                return;
            }
        }

        /// <summary>
        /// Same as UnloadTexture, except an uncached name is ignored silently.
        /// </summary>
        public static void UnloadAudioClip(string name)
        {
            if (Singleton<AssetManager>.Instance._name2audio.ContainsKey(name))
            {
                AssetObtainer.instance.Unload(name, true);
                Singleton<AssetManager>.Instance._name2audio.Remove(name);
            }
        }

        public static void ClearObjectPool(string name)
        {
            AssetObtainer.instance.ClearObjectPool(name);
        }

        #region 内存资源释放
        /// <summary>
        /// 卸载
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="unloadAllLoadedObjects"></param>
        public static void Unload(string bundleName, bool unloadAllLoadedObjects = false)
        {
            // Forwards directly without touching any cache; the default passes false.
            AssetObtainer.instance.Unload(bundleName, unloadAllLoadedObjects);
        }

        /// <summary>
        /// 卸载无用资源
        /// </summary>
        public static void UnloadUnuse()
        {
            // Clears every cache except audio, so cached audio clips stay cached.
            UnloadAllAtlas();
            UnloadAllSprites();
            UnloadAllTextures();

            UnloadAllFonts();
            UnloadAllTextAssets();
            UnloadAllMaterials();
        }

        //释放所有切片资源
        public static void UnloadAllAtlas()
        {
            // Entries that compare equal to null under Unity's overloaded equality, such as
            // atlases already destroyed by DeleteSpriteAtlas, are skipped for both Destroy and
            // Unload. The whole cache is cleared afterwards.
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2atlas.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                if (Singleton<AssetManager>.Instance._name2atlas[keyList[i]] != null)
                {
                    // Object.Destroy is deferred until the end of the frame, so the atlas object
                    // remains usable for the rest of the current frame.
                    GameObject.Destroy(Singleton<AssetManager>.Instance._name2atlas[keyList[i]]);
                    // The bundle is unloaded under the same name the atlas was loaded with.
                    AssetObtainer.instance.Unload(keyList[i], true);
                }
            }
            Singleton<AssetManager>.Instance._name2atlas.Clear();

            keyList.Clear();
        }
        //释放单个图片资源
        public static void UnloadAllSprites()
        {
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2sprite.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                if (Singleton<AssetManager>.Instance._name2sprite[keyList[i]] != null)
                {
                    // These sprites were made by Sprite.Create in LoadSpriteSync, so they are
                    // destroyed here before their source name is unloaded.
                    GameObject.Destroy(Singleton<AssetManager>.Instance._name2sprite[keyList[i]]);
                    AssetObtainer.instance.Unload(keyList[i], true);
                }
            }
            Singleton<AssetManager>.Instance._name2sprite.Clear();

            keyList.Clear();
        }
        public static void UnloadAllTextures()
        {
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2texture.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                // Unlike atlases and sprites, cached textures, fonts, text assets and materials
                // are not destroyed here; they are only unloaded by name through AssetObtainer.
                AssetObtainer.instance.Unload(keyList[i], true);
            }
            Singleton<AssetManager>.Instance._name2texture.Clear();
        }

        public static void UnloadAllFonts()
        {
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2font.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                AssetObtainer.instance.Unload(keyList[i], true);
            }
            Singleton<AssetManager>.Instance._name2font.Clear();
        }

        public static void UnloadAllTextAssets()
        {
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2textAsset.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                AssetObtainer.instance.Unload(keyList[i], true);
            }
            Singleton<AssetManager>.Instance._name2textAsset.Clear();
        }

        public static void UnloadAllMaterials()
        {
            List<string> keyList = new List<string>(Singleton<AssetManager>.Instance._name2material.Keys);
            for (int i = 0; i < keyList.Count; ++i)
            {
                AssetObtainer.instance.Unload(keyList[i], true);
            }
            Singleton<AssetManager>.Instance._name2material.Clear();
        }
        #endregion
        
        /// <summary>
        /// Destroys only the atlas objects; the other caches are left to AssetObtainer, which
        /// Dispose disposes right after this call.
        /// </summary>
        private static void End()
        {
            //atlas 加载缓存
            List<string> lst = new List<string>(Singleton<AssetManager>.Instance._name2atlas.Keys);
            for (int i = 0; i < lst.Count; ++i)
            {
                GameObject.Destroy(Singleton<AssetManager>.Instance._name2atlas[lst[i]]);
            }
            Singleton<AssetManager>.Instance._name2atlas.Clear();
        }

        private static AssetManager _instance;

        //atlas缓存,切片图集
        private Dictionary<string, AtlasObject> _name2atlas = new Dictionary<string, AtlasObject>();
        //图片单张缓存
        private Dictionary<string, Sprite> _name2sprite = new Dictionary<string, Sprite>();
        //音频缓存
        private Dictionary<string, AudioClip> _name2audio = new Dictionary<string, AudioClip>();
        //纹理缓存,带释放
        private Dictionary<string, Texture2D> _name2texture = new Dictionary<string, Texture2D>();
        //字体缓存,带释放
        private Dictionary<string, Font> _name2font = new Dictionary<string, Font>();
        //text asset缓存,带释放
        private Dictionary<string, TextAsset> _name2textAsset = new Dictionary<string, TextAsset>();
        //材质缓存,带释放
        private Dictionary<string, Material> _name2material = new Dictionary<string, Material>();

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent, so a second call does nothing.
        /// </summary>
        private bool disposedValue = false; // 要检测冗余调用
        /// <summary>
        /// Cleanup runs only when disposing is true, but the flag is set in either case.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    End();
                    AssetObtainer.instance.Dispose();
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            // Tells the garbage collector not to run a finalizer for this object, because cleanup
            // has already been done.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
