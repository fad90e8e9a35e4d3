/*
 * Base class for UI panels. Each concrete panel type T gets one shared instance that is created on
 * first use. On first show, the panel's prefab is loaded from ComponentPath, parented under one of
 * UIManager's two canvas roots, zero-offset inside it and registered with UIManager, whose Update
 * loop then reaches OnUpdate. SetVisible drives the lifecycle: showing loads the panel if needed,
 * toggles the object and CanvasGroup alpha, and fires OnVisible. Hiding fires OnDisVisible and
 * lets the manager switch layer 1 off. UnLoad reverses Load, and subclasses hook in only through
 * the virtual On callbacks.
 */
using UnityEngine;


namespace Game.UI
{
    using Event=Game.Event;

    /// <summary>
    /// T names the concrete panel class itself, so Instance returns that type; the new() constraint
    /// is what lets Instance construct it.
    /// </summary>
    public abstract class UIBase<T> : IUIBase, System.IDisposable
        where T: class, IUIBase, new()
    {
        #region protected member
        /// <summary>
        /// Cleared by UnLoad, so the next Load runs OnInit again.
        /// </summary>
        protected bool isInited = false;//是否初始化过
        protected bool isVisible = false;//是否可见
        protected bool isLoaded = false;//是否从硬盘加载
        /// <summary>
        /// Set on a parent by Return just before that parent is shown, and reset at the end of
        /// every SetVisible call, so it reads true only inside that call's OnVisible.
        /// </summary>
        private bool isReturn = false;//是否返回
        protected Transform thisTransform = null;
        protected GameObject thisGameObject;
        protected Camera uicamera;
        #endregion

        #region private member
        /// <summary>
        /// Static per closed generic type, so every panel class has its own slot; Dispose resets it
        /// so the next Instance access builds a fresh T.
        /// </summary>
        static private T instance = default(T);
        static public T Instance {
            get {
                if(instance == null) {
                    instance = new T();
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Added on the first Load; SetFreezed and SetObjectUnfreezed need Load to have run first.
        /// </summary>
        CanvasGroup canvasGroup;
        /// <summary>
        /// Set through SetParentUI by another panel's SwitchTo; Return shows this panel again.
        /// </summary>
        IUIBase parent;
        #endregion

        public abstract string ComponentName { get; }
        protected abstract string ComponentPath { get; }
        public bool IsVisible { get { return isVisible; } }
        public bool IsReturn { get { return isReturn; } set { isReturn = value; } }
        public bool IsLoad { get { return isLoaded; } }

        protected UIBase() { }

        /// <summary>
        /// Calls OnInit only once, until UnLoad clears isInited.
        /// </summary>
        public void Init()
        {
            if(!isInited)
            {
                OnInit();
                isInited = true;
            }
        }


        /// <summary>
        /// Returns false only when ComponentName is empty. The prefab is loaded once and reused
        /// while thisGameObject stays set. layer picks canvas root 0 or 1, because the manager
        /// holds exactly two.
        /// </summary>
        public bool Load(int layer = 0)
        {
            if(string.IsNullOrEmpty(ComponentName))
            {
                UDebug.LogError("Component name can't be empty!");
                return false;
            }

            if(thisGameObject == null)
            {
                thisGameObject = global::Summoner.AssetManager.LoadGameObjectSync(ComponentPath);
            }
            thisTransform = thisGameObject.transform;
            isLoaded = true;
            
            if (canvasGroup == null)
            {
                canvasGroup = thisGameObject.AddComponent<CanvasGroup>();
            }

    

            // Reactivates the layer root, since OnUIComponentCLose may have switched layer 1 off
            // when its last panel hid.
            UIManager.Instance.SetCanvasActive(true, layer);
            thisTransform.SetParent(UIManager.Instance.GetUIRoot(layer));
            RectTransform trans = thisTransform as RectTransform;
            // Safearea scales only x, by the device width percent. The offsets are then zeroed so
            // the rect's edges sit on its anchors.
            Safearea(thisTransform);
            trans.offsetMax = Vector3.zero;
            trans.offsetMin = Vector3.zero;
            thisTransform.localPosition = Vector3.zero;
            thisTransform.name = ComponentName;

            // The camera comes from the Canvas on the new parent, so the parent must be one of the
            // canvas roots found in UIManager.Init.
            Camera camera = thisTransform.parent.GetComponent<Canvas>().worldCamera;

            uicamera = camera;
            // Switching the object off and back on runs OnDisable and OnEnable on every component
            // of the panel now that it sits under its new parent.
            thisGameObject.SetActive(false);
            thisGameObject.SetActive(true);
            OnLoad();
            UIManager.Instance.AddUIComponent(this);

            // Runs after OnLoad and registration, so OnInit can reach loaded children; it does
            // nothing if the panel is already initialised.
            Init();

            return true;
        }

        void Safearea(Transform trans)
        {
            trans.localScale = new Vector3( CommonFunction.GetDeviceWidthPercent(),1,1 ) ;
        }

        /// <summary>
        /// Hiding first means OnDisVisible fires before OnUnLoad. After the instance is deleted,
        /// the prefab's asset path is unloaded as well.
        /// </summary>
        public void UnLoad()
        {
            SetVisible(false);

            if (isInited)
            {
                isInited = false;
            }
            UIManager.Instance.RemoveUIComponent(this);
            OnUnLoad();

            global::Summoner.AssetManager.DeleteAsset(thisGameObject);
            global::Summoner.AssetManager.Unload(ComponentPath, false);
            isLoaded = false;
        }

        public void Refresh()
        {
            OnRefresh();
        }

        public void Update()
        {
            // UIManager.Update calls this for every registered panel; a panel that is hidden or
            // unloaded skips OnUpdate.
            if(!isLoaded || !isVisible)
                return;
            OnUpdate();
        }

        /// <summary>
        /// Showing an unloaded panel loads it first; a Load that throws is logged and the call
        /// stops with the panel still hidden. Hiding an unloaded panel does nothing.
        /// </summary>
        public virtual void SetVisible(bool mVisible = true, int layer = 0 )
        {
            if(mVisible)
            {
                if(!this.isLoaded)
                {
                    try
                    {
                        Load(layer);
                    }
                    catch(System.Exception e)
                    {
                        UDebug.LogError(e);
                        return;
                    }
                }
            }
            else
            {
                if (!isLoaded)
                {
                    return;
                }
            }
            //显示
            DoVisible(mVisible);
            this.isVisible = mVisible;
            // The layer root is reactivated on both show and hide. On hide, OnUIComponentCLose
            // below may then switch layer 1 back off.
            UIManager.Instance.SetCanvasActive(true, layer);
            
            if(mVisible)
            {
                OnVisible();
            }
            else
            {
                OnDisVisible();
                UIManager.Instance.OnUIComponentCLose();
            }

            this.isReturn = false;
        }

        protected virtual void DoVisible(bool mVisible)
        {
            if(mVisible)
            {
                if(canvasGroup != null)
                    canvasGroup.alpha = 1;
                thisGameObject.SetActive(true);
                // Moving the panel to the end of its parent's children makes it draw above its
                // sibling panels.
                thisTransform.SetAsLastSibling();
            }
            else
            {
                if (canvasGroup != null)
                    canvasGroup.alpha = 0;
                thisGameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Freezing stops interaction and raycast blocking for the whole panel through its
        /// CanvasGroup.
        /// </summary>
        public void SetFreezed(bool isFreezed)
        {
            canvasGroup.interactable = !isFreezed;
            canvasGroup.blocksRaycasts = !isFreezed;  
        }

        /// <summary>
        /// Keeps one child usable while the panel is frozen, because ignoreParentGroups makes that
        /// child's CanvasGroup skip the panel's settings. The panel group's interactable is set
        /// back to true whatever isUnfreezed is.
        /// </summary>
        protected void SetObjectUnfreezed(GameObject obj, bool isUnfreezed)
        {
            canvasGroup.interactable = true;
            CanvasGroup cGroup = obj.GetComponent<CanvasGroup>();
            if (null == cGroup)
                cGroup = obj.AddComponent<CanvasGroup>();
            cGroup.ignoreParentGroups = isUnfreezed;
        }

        protected GameObject GetUIObject(string location)
        {
            // Find takes a slash-separated path relative to the panel root; a miss logs the path
            // and returns null.
            Transform child = thisTransform.Find(location);
            if (child != null)
            {
                return child.gameObject;
            }
            else
            {
                UDebug.Log("This UIObject is null!" + location);
                return null;
            }
        }

        protected GameObject GetUIObject(UnityEngine.Transform parent, string location)
        {
            Transform child = parent.Find(location);
            if (child != null)
            {
                return child.gameObject;
            }
            else
            {
                UDebug.Log("This UIObject is null!" + location);
                return null;
            }
        }

        /// <summary>
        /// Records this panel as the target's parent before swapping, so the target's Return comes
        /// back here. Both panels use layer 0.
        /// </summary>
        protected void SwitchTo(IUIBase targetUI)
        {
            targetUI.SetParentUI(this);
            this.SetVisible(false);
            targetUI.SetVisible(true);
        }

        /// <summary>
        /// Marks the parent as returning, so its OnVisible can tell a return from a fresh open.
        /// </summary>
        protected void Return()
        {
            if(parent == null)
            {
                UDebug.Log("ParentUI is null!");
                return;
            }
            
            parent.IsReturn = true;
            //先Hide自己，然后把父UI显示出来
            this.SetVisible(false);
            parent.SetVisible(true);
        }

        public void SetParentUI(IUIBase parentUI)
        {
            parent = parentUI;
        }

        #region Event
        //Init回调
        virtual protected void OnLoad() { }
        virtual protected void OnUnLoad() { }

        virtual protected void OnRefresh() { }
        //可见时回调
        virtual protected void OnVisible()
        {
            // Every panel except "GuideUI" sends PanelShownCheckGuide with its own name after a 0.01
            // s delay.
            if (ComponentName!= "GuideUI")
            {
                Game.Event.GameEvent evt = new Game.Event.GameEvent();
                evt.Param = ComponentName;
                evt.DelayTime = 0.01f;
                Event.EventCenter.Instance.SendEvent(Event.EnumEventType.PanelShownCheckGuide, evt);
            }
                
        }

        //不可见回调
        virtual protected void OnDisVisible()
        {
        }

        //初始化,注册绑定事件
        virtual protected void OnInit() { }
        virtual protected void OnUpdate() { }

        #endregion


        public abstract EnumUIType ComponentType { get; }

        #region 与UIController的接口
        //设置UI的controller
        virtual public void SetController(Controller c) { }
        #endregion


        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Clears only the shared instance slot; the loaded prefab stays where it is. Calls after
        /// the first do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    instance = default(T);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        #endregion



    }
}
