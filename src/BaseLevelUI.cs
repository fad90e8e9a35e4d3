/*
 * Provides a generic base for level-selection screens that tracks created item objects, grouped by
 * prefab name and then by config id, and tears them down on unload. Derived screens register items
 * through AddItem. OnUnLoad walks metaDic, destroys the item group for each entry's prefab name,
 * clears that prefab's object pool, then drops its collections and transform references. Each
 * nested BaseItem parents its root under a given transform and routes ChangeState through a table
 * of per-state virtual handlers. closeButton must be assigned before OnLoad runs.
 */
using Game.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BaseLevelUI<T> : UIBase<T> where T : class, IUIBase, new()
{
    protected LevelChapterController controller;

    /// <summary>
    /// Keyed by string; OnUnLoad only reads each value's prefabName to pick which item groups and
    /// object pools to clear.
    /// </summary>
    protected Dictionary<string, MetaData> metaDic = new Dictionary<string, MetaData>();
    /// <summary>
    /// Keyed by integer item id; DeleteItemMeta removes entries by converting the string ids of a
    /// prefab's items.
    /// </summary>
    protected Dictionary<int, ItemMeta> itemMeta = new Dictionary<int, ItemMeta>();

    /// <summary>
    /// prefabName id item
    /// </summary>
    protected Dictionary<string, Dictionary<string, BaseItem>> itemDic;

    protected Transform backGround;
    protected Transform closeButton;
    protected MusicInfo musicInfo;

    #region common propert

    public override string ComponentName
    {
        get { return string.Empty; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Level; }
    }

    #region 
    protected override string ComponentPath
    {
        get { return string.Empty; }
    }

    #endregion

    /// <summary>
    /// Because of the as cast, a controller of any other type leaves controller null.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as LevelChapterController;
    }

    #endregion


    protected override void OnLoad()
    {
        // Plain assignment replaces any click handler already on the close button.
        PointerEventTrigger.Get(closeButton.gameObject).onClick = CloseClick;
        base.OnLoad();
    }

    protected override void OnUnLoad()
    {
        musicInfo = null;

        List<string> assetList = new List<string>(metaDic.Keys);

        for (int i = 0; i < assetList.Count; i++)
        {
            // Items are handed back through DeleteAsset first, and only then is that prefab's pool
            // cleared.
            DeleteItem(metaDic[assetList[i]].prefabName);
            Summoner.AssetManager.ClearObjectPool(metaDic[assetList[i]].prefabName);
        }

        if (this.itemDic != null)
        {
            this.itemDic.Clear();
        }
        // AddItem recreates the dictionary lazily, so items can be added again after an unload.
        this.itemDic = null;
        this.metaDic.Clear();
        this.musicInfo = null;

        closeButton = null;
        backGround = null;

        base.OnUnLoad();
    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
    }


    protected void AddItem(BaseItem item) 
    {
        if (itemDic == null) 
        {
            itemDic = new Dictionary<string, Dictionary<string, BaseItem>>();
        }

        // A group that DeleteItem left as null is replaced here with a fresh dictionary.
        if (!itemDic.ContainsKey(item.name) || itemDic[item.name] == null)
        {
            itemDic[item.name] = new Dictionary<string, BaseItem>();
        }
        // A duplicate id is logged, then the new item overwrites the old entry in the group.
        if (itemDic.ContainsKey(item.name) && itemDic[item.name].ContainsKey(item.id))
        {
            UDebug.LogError("item重名[id："+ item.id + "]-[name："+ item.name +"]");
        }
        itemDic[item.name][item.id] = item;
    }

    protected void DeleteItem(string prefabName) 
    {
        if (itemDic == null) return;
        if (!itemDic.ContainsKey(prefabName) || itemDic[prefabName] == null) return;
        // Keys are copied first so that each item can be destroyed while the group is walked.
        List<string> items = new List<string>(itemDic[prefabName].Keys);

        if (items.Count == 0) return;
        for (int i = 0; i < items.Count; i++)
        {
            itemDic[prefabName][items[i]].Destroy();
        }
        itemDic[prefabName].Clear();
        // The key is kept with a null value, which is why the other methods check for a null
        // group.
        itemDic[prefabName] = null;
    }

    /// <summary>
    /// This must run before DeleteItem for the same prefab, because DeleteItem nulls the group and
    /// this method would then return early. Convert.ToInt32 throws on a non-numeric id.
    /// </summary>
    protected void DeleteItemMeta(string prefabName)
    {
        if (itemDic == null) return;
        if (itemMeta == null) return;
        if (!itemDic.ContainsKey(prefabName) || itemDic[prefabName] == null) return;
        List<string> items = new List<string>(itemDic[prefabName].Keys);

        if (items.Count == 0) return;
        for (int i = 0; i < items.Count; i++)
        {
            itemMeta.Remove(Convert.ToInt32(items[i]));
        }
    }

    /// <summary>
    /// Does nothing here; derived screens override it to react to the close button.
    /// </summary>
    public virtual void CloseClick(PointerEventData data)
    {
    }

    public abstract class BaseItem
    {
        public string id;
        public string name;
        protected Transform root;
        private Transform button;

        protected ItemState currentState;
        protected AnimationCallUI animCallBack;

        //按钮文字名字
        private string oldName;

        /// <summary>
        /// The setter records the button's original name and renames its GameObject to id, and
        /// Destroy later restores the name. A null value throws.
        /// </summary>
        public Transform Button
        {
            get { return button; }
            set
            {
                oldName = value.name;
                value.gameObject.name = id;
                button = value;
            }
        }

        /// <summary>
        /// 行为字典
        /// </summary>
        protected Dictionary<ItemState, Action<bool>> stateAction = new Dictionary<ItemState, Action<bool>>();

        /// <summary>
        /// Set in the constructor from int.Parse(id), so a non-numeric config id throws there.
        /// </summary>
        public int ID { get; set; }
        public ItemState CurrentState { get {return currentState; } }

        

        protected BaseItem(string assetName, Transform go, Transform parent, string configId)
        {
            id = configId;
            name = assetName;
            root = go;
            // Passing false keeps the local transform values, and rotation and scale are then
            // reset.
            root.SetParent(parent, false);
            root.localRotation = Quaternion.identity;
            root.localScale = Vector3.one;
            this.ID = int.Parse(id);

            // Subclasses change behaviour by overriding the four handlers; the table itself is
            // fixed at construction.
            stateAction.Add(ItemState.None, NoneState);
            stateAction.Add(ItemState.Normal, NormalState);
            stateAction.Add(ItemState.Lock, LockState);
            stateAction.Add(ItemState.Finshed, FinshedState);
        }

        /// <summary>
        /// 关卡状态
        /// 设置关卡Item的状态
        /// </summary>
        /// <param name="state">状态类型</param>
        /// <param name="playAnim">是否播放动画</param>
        public virtual void ChangeState(ItemState state, bool playAnim=false)
        {
            // Re-entering the current state with playAnim true runs the handler without animation.
            // For example, an item in Normal given ChangeState(Normal, true) calls
            // NormalState(false). A state missing from the table throws KeyNotFoundException.
            if (state == this.currentState && playAnim == true)
            {
                stateAction[state](false);
                return;
            }

            stateAction[state](playAnim);
            this.currentState = state;
        }

        public virtual void SetSpecial(bool isActivity, Sprite sprite)
        {
            
        }

        public virtual ItemMeta GetItemMeta() 
        {
            // The base meta carries only the state, and rate stays 0.
            ItemMeta itemMeta = new ItemMeta();
            itemMeta.state = currentState;

            return itemMeta;
        }

        protected virtual void NoneState(bool playAnim) { }
        protected virtual void NormalState(bool playAnim) { }
        protected virtual void LockState(bool playAnim) { }
        protected virtual void FinshedState(bool playAnim) { }

        public void AddClickPointEvent(PointerEventTrigger.VoidDelegate VoidDelegate) 
        {
            // Uses += so several handlers can stack, unlike the plain assignment in OnLoad.
            PointerEventTrigger.Get(button.gameObject).onClick += VoidDelegate;
        }

        public void SetAnimCallBack(AnimationCallUI.OnItemPlayAnimationComplete CallBack = null)
        {
            // animCallBack has to be set by a derived item before a non-null callback is passed; a
            // null callback is ignored.
            if(CallBack != null)
                animCallBack.onItemPlayAnimationComplete += CallBack;
        }

        public virtual void Destroy()
        {
            // Names are restored and click handlers cleared before the root is returned to the
            // asset manager.
            root.name = name;
            Button.name = oldName;
            PointerEventTrigger.Get(button.gameObject).onClick = null;

            Summoner.AssetManager.DeleteAsset(root.gameObject);
        }
    }

    public class MetaData 
    {
        public string prefabName;
        public Transform parentTrans;

        /// <summary>
        /// key chapterId, value 对应的章节关卡
        /// </summary>
        public Dictionary<int, int> currentId = new Dictionary<int, int>();

        public MetaData(string prefab, Transform parent) 
        {
            this.prefabName = prefab;
            this.parentTrans = parent;
        }
    }

    public class ItemMeta 
    {
        public float rate;
        public ItemState state;
    }

    /// <summary>
    /// 关卡状态
    /// </summary>
    public enum ItemState
    {
        /// <summary>
        /// Explicit values keep the numbering stable for code that stores or compares states as
        /// integers.
        /// </summary>
        None=0,
        Normal=1,
        Lock=2,
        Finshed=3
    }
}
