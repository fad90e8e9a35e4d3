/*
 * Pools two kinds of objects: plain managed objects reused by their runtime type, and Unity
 * GameObjects reused by asset path. For each path, the first object stored becomes an inactive
 * template under a per-path parent object. Later stores go onto a stack of idle instances, capped
 * by a limit recorded with the template. Spawn pops an idle instance or clones the template,
 * loading the asset synchronously when no template exists yet. ManagedObjFactory separately maps a
 * fixed set of command and projectile types to new instances.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;
using Summoner;
using Game.Pool;
using Game.Command;
public class ManagedObjFactory
{
    /// <summary>
    /// Returns a fresh instance for each listed type and null for any other type; it never takes
    /// objects from the pool.
    /// </summary>
    public IManagedObj GetManagedObject(Type mType)
    {
        IManagedObj mo = null;
        if (mType == typeof(AttackCommand))
        {
            mo = new AttackCommand();
        }
        else if (mType == typeof(RecycleCommand))
        {
            mo = new RecycleCommand();
        }
        else if (mType == typeof(SpwanEffectCommand))
        {
            mo = new SpwanEffectCommand();
        }
        else if (mType == typeof(BulletFlyCommand))
        {
            mo = new BulletFlyCommand();
        }
        else if (mType == typeof(SpwanFleetCommand))
        {
            mo = new SpwanFleetCommand();
        }
        else if (mType == typeof(SpwanShipsCommand))
        {
            mo = new SpwanShipsCommand();
        }
        else if (mType == typeof(RetreatCommand))
        {
            mo = new RetreatCommand();
        }
        else if (mType == typeof(SkillCommand))
        {
            mo = new SkillCommand();
        }
        else if (mType == typeof(SkillUseCommand))
        {
            mo = new SkillUseCommand();
        }
        else if (mType == typeof(UnitMoveCommand))
        {
            mo = new UnitMoveCommand();
        }
        else if (mType == typeof(PlayStoryCommand))
        {
            mo = new PlayStoryCommand();
        }
        else if (mType == typeof(CallBackCommand))
        {
            mo = new CallBackCommand();
        }
        else if (mType == typeof(BomberFlyCommand))
        {
            mo = new BomberFlyCommand();
        }
        else if (mType == typeof(Bullet))
        {
            mo = new Bullet();
        }
        else if (mType == typeof(CenterBullet))
        {
            mo = new CenterBullet();
        }
        else if (mType == typeof(Trap))
        {
            mo = new Trap();
        }
        else if (mType == typeof(CenterAttackCommand))
        {
            mo = new CenterAttackCommand();
        }

       return mo;
    }
}
namespace Game.Pool
{
    public class ObjectPool
    {
        /// <summary>
        /// Created once with the class, so every caller shares this pool.
        /// </summary>
        static private ObjectPool instance = new ObjectPool();
        static public ObjectPool Instance { get { return instance; } }

        /// <summary>
        /// Per path, the inactive object that Spawn clones from; it is never handed out itself.
        /// </summary>
        private Dictionary<string, GameObject> prepooledGoDic = new Dictionary<string, GameObject>();
        /// <summary>
        /// Cap on idle instances per path, recorded when the template is stored; 0 means no cap.
        /// </summary>
        private Dictionary<string, int> go2limit = new Dictionary<string, int>();

        /// <summary>
        /// Idle managed objects, one stack per concrete runtime type.
        /// </summary>
        private Dictionary<Type, Stack<IManagedObj>> objectDic = new Dictionary<Type, Stack<IManagedObj>>();
        private Dictionary<string, Stack<GameObject>> gameobjDic = new Dictionary<string, Stack<GameObject>>();

        /// <summary>
        /// Empty GameObjects named after the path, used as parents for the pooled objects of that
        /// path.
        /// </summary>
        private Dictionary<string, GameObject> poolparentDic = new Dictionary<string, GameObject>();

        public GameObject Spawn(string path, EnumAssetType assetType = EnumAssetType.Default)
        {
            GameObject go = null;
            Stack<GameObject> stack = null;
            if (gameobjDic.TryGetValue(path, out stack))
            {
                // Unity compares destroyed objects equal to null, so instances destroyed while
                // pooled are discarded here rather than handed out.
                while (stack.Count > 0 && stack.Peek() == null)
                {
                    stack.Pop();
                }
                if (stack.Count == 0)
                {
                    try
                    {
                        // The template itself was destroyed, so it is reloaded with its old cap.
                        // Removing the key first makes Store treat the new object as the template
                        // again.
                        if (prepooledGoDic.ContainsKey(path) && prepooledGoDic[path] == null)
                        {
                            int limit = go2limit.ContainsKey(path) ? go2limit[path] : 0;
                            prepooledGoDic.Remove(path);
                            Store(path, AssetManager.LoadGameObjectSync(path), limit);
                        }
                        // No template is registered for this path yet, so one is loaded with no
                        // cap.
                        if (!prepooledGoDic.ContainsKey(path))
                        {
                            Store(path, AssetManager.LoadGameObjectSync(path));
                        }
                        go = GameObject.Instantiate(prepooledGoDic[path]);
                    }
                    catch(Exception e)
                    {
                        UDebug.LogError(path + " is not Exist!");
                        UDebug.LogError(e);
                    }
                }
                else
                {
                    go = stack.Pop();
                }
            }
            else
            {
                // First Spawn for this path: the stack is created now, and this call clones the
                // template.
                if (!prepooledGoDic.ContainsKey(path))
                {
                    Store(path, AssetManager.LoadGameObjectSync(path));
                }
                stack = new Stack<GameObject>();
                gameobjDic.Add(path, stack);
                go = GameObject.Instantiate(prepooledGoDic[path]);
            }
            if (go != null)
            {
                // Instantiate names clones like "Bullet(Clone)", and cutting at the first '('
                // gives "Bullet". An index of 0 is left alone, so a name never becomes empty.
                int Index = go.name.IndexOf("(");
                if(Index > 0)
                {
                    go.name = go.name.Substring(0, Index);
                }
                go.transform.SetParent(null);
                // Templates and pooled objects are kept inactive, so the result is detached from
                // the pool parent and activated.
                go.SetActive(true);

            }
            return go;
        }

        /// <summary>
        /// The first object stored for a path becomes its template, and max is read only then.
        /// Later calls either pool the object as an idle instance or destroy it when the cap is
        /// reached.
        /// </summary>
        public void Store(string path, GameObject obj, int max = 0)
        {
            if (obj == null)
            {
                return;
            }
            if (!poolparentDic.ContainsKey(path))
            {
                GameObject pool = new GameObject(path);
                int Index = pool.name.IndexOf("(");
                if (Index > 0)
                {
                    pool.name = pool.name.Substring(0, Index);
                }
                pool.transform.position = Vector3.zero;
                poolparentDic[path] = pool;
            }
            obj.transform.SetParent(null);
            // The parent may have been destroyed while still in the dictionary; in that case the
            // object stays at the scene root.
            if (poolparentDic[path] != null)
            {
                obj.transform.SetParent(poolparentDic[path].transform);
            }
            obj.SetActive(false);
            if (!prepooledGoDic.ContainsKey(path))
            {
                go2limit[path] = max;
                prepooledGoDic[path] = obj;
            }
            else
            {
                Stack<GameObject> stack = null;
                if (gameobjDic.TryGetValue(path, out stack))
                {
                    // With a cap of 3 and three idle instances, a fourth store destroys the
                    // object; a cap of 0 never destroys anything.
                    if (go2limit.ContainsKey(path) && go2limit[path] != 0 && stack.Count >= go2limit[path])
                    {
                        obj.transform.SetParent(null);
                        GameObject.Destroy(obj);
                    }
                    else
                    {
                        stack.Push(obj);
                    }
                }
                else
                {
                    stack = new Stack<GameObject>();
                    stack.Push(obj);
                    gameobjDic.Add(path, stack);
                }
            }
        }

        /// <summary>
        /// Pops an idle object of exactly this type, or creates one with its parameterless
        /// constructor. Nothing is reset here, because that happens in Store.
        /// </summary>
        public IManagedObj Get(Type mtype)
        {
            IManagedObj gameObj = null;
            Stack<IManagedObj> stack = null;
            if (objectDic.TryGetValue(mtype, out stack))
            {
                if (stack.Count == 0)
                {
                    gameObj = (IManagedObj)Activator.CreateInstance(mtype);
                }
                else
                {
                    gameObj = stack.Pop();
                }

            }
            else
            {
                stack = new Stack<IManagedObj>();
                objectDic.Add(mtype, stack);
                gameObj = (IManagedObj)Activator.CreateInstance(mtype);
            }
            return gameObj;
        }
        public void Store(IManagedObj obj)
        {
            // Reset runs before pooling, so objects come out of Get already reset.
            obj.Reset();
            Stack<IManagedObj> stack = null;
            if (objectDic.TryGetValue(obj.GetType(), out stack))
            {
                stack.Push(obj);
            }
            else
            {
                stack = new Stack<IManagedObj>();
                stack.Push(obj);
                objectDic.Add(obj.GetType(), stack);
            }
        }

        /// <summary>
        /// Destroys only the idle instances of one path. The template, parent and cap stay, so
        /// Spawn keeps working.
        /// </summary>
        public void ClearPooledGameObject(string path)
        {
            if (gameobjDic.ContainsKey(path))
            {
                Stack<GameObject> stack = gameobjDic[path];
                while (stack.Count > 0)
                {
                    GameObject gameObject = stack.Pop();
                    if (gameObject != null)
                    {
                        //销毁资源
                        GameObject.Destroy(gameObject);
                    }
                }
                stack.Clear();
            }
        }

        /// <summary>
        /// Destroys every template, per-path parent and idle instance and forgets all paths and
        /// caps, so the next Spawn for any path loads the asset again.
        /// </summary>
        public void ClearGameObjectPool()
        {
            List<String> removeList = new List<string>(prepooledGoDic.Keys);
            for (int i = 0; i < removeList.Count; i++)
            {
                if(prepooledGoDic.ContainsKey(removeList[i]) && prepooledGoDic[removeList[i]] != null)
                {
                    GameObject.Destroy(prepooledGoDic[removeList[i]]);
                }

                if(poolparentDic.ContainsKey(removeList[i]) && poolparentDic[removeList[i]] != null)
                {
                    GameObject.Destroy(poolparentDic[removeList[i]]);
                }
            }
            prepooledGoDic.Clear();
            poolparentDic.Clear();
            go2limit.Clear();
            foreach (var stack in gameobjDic.Values)
            {
                foreach (var gameObject in stack)
                {
                    //销毁资源
                    GameObject.Destroy(gameObject);
                }
                stack.Clear();
            }
            gameobjDic.Clear();
        }

        public void ClearObjectPool()
        {
            // Only drops the references to idle managed objects; nothing is reset or disposed.
            foreach (var stack in objectDic.Values)
            {
                stack.Clear();
            }
            objectDic.Clear();
        }

        /// <summary>
        /// Empties both pools: GameObjects are destroyed, while managed objects are only released.
        /// </summary>
        public void ClearAll()
        {
            ClearGameObjectPool();
            ClearObjectPool();
        }
    }

}
