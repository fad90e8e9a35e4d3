/*
 * Finds two canvas layers under GlobalRoot and tracks panels in two ways. componentList holds
 * every loaded panel; UIBase.Load and UnLoad fill and empty it, and Update ticks it.
 * _currentUIStack records navigation history, which Forward, Backward, Replace, Overlay and
 * ResetTo use to decide what shows. Init must run before any panel loads, because it reads the
 * roots, cameras and canvases from the scene. Every stack operation ends the same way: the new top
 * is shown if hidden, or loaded and initialised if it counts as visible but is unloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class UIManager : IUIManager
    {
        static private UIManager instance;
        static public UIManager Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new UIManager();
                }
                return instance;
            }
        }

        List<IUIBase> componentList = new List<IUIBase>();//当前激活的所有UI
        List<IUIBase> tempList = new List<IUIBase>();//临时list
        /// <summary>
        /// Index 0 is GlobalRoot/Canvas and index 1 is GlobalRoot/Canvas1; every layer argument in
        /// this class must be 0 or 1.
        /// </summary>
        Transform[] rootUIobj = new Transform[2];
        public Canvas UICanvas
        {
            get { return mCanvas[0]; }
        }
        Canvas[] mCanvas = new Canvas[2];
        Camera[] uiCamera = new Camera[2];
        public Camera UICamera
        {
            get { return uiCamera[0]; }
        }
        IWindow window = new GameWindow();//弹出窗体

        public Transform GetUIRoot(int layer = 0 )
        {
            return rootUIobj[layer];
        }

        public void SetCanvasActive( bool isActive ,int layer = 0 )
        {
            rootUIobj[layer].gameObject.SetActive(isActive);
        }

        public void SetBlurActive(bool isOpen, int layer =0)
        {
            // Needs a UIBlurEffect on the UI camera of that layer.
            UIBlurEffect blur = uiCamera[layer].gameObject.GetComponent<UIBlurEffect>();
            blur.enabled = isOpen;
        }

        /// <summary>
        /// Each canvas must have a child named UICamera holding a Camera.
        /// </summary>
        public void Init()
        {
            Transform root = GameObject.Find("GlobalRoot").transform;
            rootUIobj[0] = root.Find("Canvas");
            uiCamera[0] = rootUIobj[0].Find("UICamera").GetComponent<Camera>();
            mCanvas[0] = rootUIobj[0].GetComponent<Canvas>();

            rootUIobj[1] = root.Find("Canvas1");
            uiCamera[1] = rootUIobj[1].Find("UICamera").GetComponent<Camera>();
            mCanvas[1] = rootUIobj[1].GetComponent<Canvas>();
        }
        
        

        //全局统一Update
        public void Update()
        {
            for(int i = 0; i < componentList.Count; i++)
                componentList[i].Update();
        }

        //将一个UI加入管理
        public void AddUIComponent(IUIBase thisUI)
        {
            // Duplicates are ignored, so loading a panel again keeps a single entry.
            if(!componentList.Contains(thisUI))
                componentList.Add(thisUI);
        }

        public void RemoveUIComponent(IUIBase thisUI)
        {
            if (componentList.Contains(thisUI))
            {
                componentList.Remove(thisUI);
            }
            else
            {
                UDebug.LogWarning(string.Format("UI {0} not exist!", thisUI));
            }

            
        }

        /// <summary>
        /// 打开unity弹出窗口
        /// </summary>
        /// <param name="description">描述</param>
        /// <param name="buttonNum">按钮数量1 or 2</param>
        /// <param name="buttonString">按钮Text</param>
        /// <param name="callBackArray">回调</param>
        public void OpenWindow(String description, int buttonNum, string[] buttonString, Action[] callBackArray)
        {
            window.Open(description, buttonNum, buttonString, callBackArray);
        }

        /// <summary>
        /// 卸载某一类型的UI
        /// </summary>
        public void UnLoadUIType(EnumUIType type)
        {
            // Matches are gathered first, because each UnLoad removes its panel from componentList
            // and would shift indices under the scan.
            for(int i=0; i<componentList.Count; i++)
            {
                if(componentList[i].ComponentType == type)
                {
                    this.tempList.Add(componentList[i]);
                }
            }
           
            for (int i = 0; i < tempList.Count; i++)
            {
                tempList[i].UnLoad();
            }
            
            tempList.Clear();
        }

        /// <summary>
        /// 卸载所有类型的UI
        /// </summary>
        public void ClearAllComponent()
        {
            // Copied first for the same reason. The final Clear drops anything left behind.
            for(int i=0; i<componentList.Count; i++)
            {
                tempList.Add(componentList[i]);
            }
            for (int i = 0; i < tempList.Count; i++)
            {
                tempList[i].UnLoad();
            }
            componentList.Clear();
            tempList.Clear();
        }


        public Vector2 WorldToRectPosition(Vector3 worldPos)
        {
            Vector2 v2;
            // Projects through the main camera into screen pixels, then into the local space of
            // layer 0's canvas using that canvas's camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvas[0].transform as RectTransform, CameraController.Instance.MainCamera.WorldToScreenPoint(worldPos), mCanvas[0].worldCamera, out v2);
            return v2;
        }
        /// <summary>
        /// 坐标转换
        /// </summary>
        public Vector2 TouchToRectPosition(Vector2 touchPos)
        {
            Vector2 v2;
            // touchPos is already in screen pixels, so only the second conversion step is needed.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(mCanvas[0].transform as RectTransform, touchPos, mCanvas[0].worldCamera, out v2);
            return v2;
        }

        /// <summary>
        /// Runs after any panel hides. Layer 1 is switched off when it has no children, or when
        /// exactly one child is still active; for example, 3 children with 2 inactive gives index 2
        /// == count - 1.
        /// </summary>
        public void OnUIComponentCLose()
        {
            int count = rootUIobj[1].childCount;
            if ( count==0 )
            {
                SetCanvasActive(false,1);
            }
            else
            {
                int index = 0;
                for (int i = 0; i < count; i++)
                {
                    if ( !rootUIobj[1].GetChild(i).gameObject.activeSelf)
                    {
                        index++;
                    }
                }
                // index counts inactive children. With one child that is still active, index is 0
                // and equals count - 1, so the layer switches off.
                if( index== count-1 )
                {
                    SetCanvasActive(false, 1);
                }
            }
            
        }

        //查询这个ui是否存活
        public bool HasUI(IUIBase ui)
        {
            // Searches only the navigation stack, not componentList, and compares by reference.
            IUIBase[] tempArray = _currentUIStack.ToArray();
            foreach (IUIBase u in tempArray)
            {
                if (u == ui)
                    return true;
            }
            return false;
        }

        #region UIStack

        //	各个UI外调接口使用时不要直接调用UIBase.SetVisible方法，而是使用UIStack的方法。
        //	正确的方式有Forward, Backward, Replace和ResetTo.一般情况他们不会同时使用。

        private Stack<IUIBase> _currentUIStack = new Stack<IUIBase>();
        /// <summary>
        /// Holds panels that Backward hid without unloading; only ClearAll empties it.
        /// </summary>
        private Stack<IUIBase> _cacheUIStack = new Stack<IUIBase>();
        //	层叠打开界面逻辑
        public void Forward(IUIBase ui)
        {
            if (CurrentUI != null)
            {
                Debug.Log("<color=CAAC00FF>关闭UI</color>" + CurrentUI.ComponentName);
            }
            if (ui != null)
            {
                Debug.Log("<color=20C501FF>打开UI</color>" + ui.ComponentName);
            }
            // More than ten entries only logs an error; the push below still happens.
            if (_currentUIStack.Count >= 10)
            {
                UDebug.LogError("Forward UIStack Count = " + _currentUIStack.Count + " ！！！");
            }
            // When the panel is already on top, nothing is hidden or pushed, but the show-or-load
            // step below still runs.
            if (CurrentUI == ui)
            {
                UDebug.LogError("Forward " + ui.ComponentName + " Current Again !");
            }
            else
            {
                if (CurrentUI != null)
                { 
                    CurrentUI.SetVisible(false);
                }
                _currentUIStack.Push(ui);
            }
            // The Load branch covers only a top panel flagged visible but not loaded.
            if (!CurrentUI.IsVisible)
            {
                CurrentUI.SetVisible(true);
            }
            else if (!CurrentUI.IsLoad)
            {
                CurrentUI.Load(); 
                CurrentUI.Init(); 
            }
        }

        /// <summary>
        /// With no ui, pops one level. The popped panel is unloaded, or, when unload is false and
        /// it is visible, cached and hidden. With a ui already in the stack, it pops down to that
        /// ui. Otherwise it empties the stack, unloading loaded panels whatever unload says, and
        /// pushes ui.
        /// </summary>
        public void Backward(bool unload = true, IUIBase ui =null)
        {
            if (CurrentUI != null)
            {
                Debug.Log("<color=CAAC00FF>关闭UI</color>" + CurrentUI.ComponentName);
            }
            if(ui!=null)
            {
                Debug.Log("<color=20C501FF>打开UI</color>" + ui.ComponentName);
            }
            else
            { 
                Debug.Log("<color=20C501FF>打开UI</color>" + _currentUIStack.Peek().ComponentName);
            }

            if ( ui ==null)
            { 
                // A lone remaining panel is never popped, so this path cannot empty the stack.
                if (_currentUIStack.Count > 1)
                {
                    IUIBase pop = _currentUIStack.Pop();
                    if (pop.IsLoad)
                    {
                        if (unload)
                        {
                            pop.UnLoad();
                        }
                        else
                        {
                            if (pop.IsVisible)
                            {
                                if (!_cacheUIStack.Contains(pop))
                                    _cacheUIStack.Push(pop);
                                pop.SetVisible(false);
                            }
                        }
                    }
                    if (!CurrentUI.IsVisible)
                    {
                        CurrentUI.SetVisible(true);
                    }
                    else if (!CurrentUI.IsLoad)
                    {
                        CurrentUI.Load(); CurrentUI.Init();
                    }
                }
            }
            else
            {
                bool isHas = false;
                IUIBase[] tempArray = _currentUIStack.ToArray();
                foreach (IUIBase u in tempArray)
                {
                    // Uses Equals rather than ==, so any Equals override on a panel takes part in
                    // the match.
                    if (u.Equals(ui))
                    {
                        isHas = true;
                        break;
                    }
                        
                }
                if( isHas )
                {
                    // Example: with a stack of A, B, C (C on top) and ui A, C and then B are
                    // popped, and A is shown if hidden.
                    while (_currentUIStack.Count > 0)
                    {
                        if (_currentUIStack.Peek().Equals(ui))
                        {
                            if (!_currentUIStack.Peek().IsVisible)
                            {
                                _currentUIStack.Peek().SetVisible(true);
                            }
                            else if (!_currentUIStack.Peek().IsLoad)
                            {
                                _currentUIStack.Peek().Load(); _currentUIStack.Peek().Init();
                            }
                            break;
                        }
                        IUIBase pop = _currentUIStack.Pop();
                        if (pop.IsLoad)
                        {
                            if (unload)
                            {
                                pop.UnLoad();
                            }
                            else
                            {
                                // In this branch, hidden panels are not pushed onto _cacheUIStack.
                                if (pop.IsVisible)
                                {
                                    pop.SetVisible(false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    while (_currentUIStack.Count > 0)
                    {
                        IUIBase pop = _currentUIStack.Pop();
                        if (pop.IsLoad)
                        {
                            pop.UnLoad();
                        }
                        else
                        {
                            if (pop.IsVisible)
                            {
                                pop.SetVisible(false);
                            }
                        }
                    }
                    _currentUIStack.Push(ui);
                    if (!CurrentUI.IsVisible)
                    {
                        CurrentUI.SetVisible(true);
                    }
                    else if (!CurrentUI.IsLoad)
                    {
                        CurrentUI.Load(); CurrentUI.Init();
                    }
                }

                
            }
            
        }

        //	替换当前界面
        public void Replace(IUIBase ui)
        {
            // Replacing with the current panel only logs. That panel is still popped, unloaded and
            // pushed back, then loaded again by SetVisible.
            if (CurrentUI == ui)
            {
                UDebug.LogError("Replace " + ui.ComponentName + " Current Again !");
            }

            // Only the top entry is swapped; panels below keep their state, so Backward returns to
            // the one underneath.
            if (_currentUIStack.Count > 0)
            {
                IUIBase pop = _currentUIStack.Pop();
                if (pop.IsLoad)
                {
                    pop.UnLoad();
                }
                else
                {
                    if (pop.IsVisible)
                    {
                        pop.SetVisible(false);
                    }
                }
            }
            _currentUIStack.Push(ui);
            if (!CurrentUI.IsVisible)
            {
                CurrentUI.SetVisible(true);
            }
            else if (!CurrentUI.IsLoad)
            {
                CurrentUI.Load(); CurrentUI.Init();
            }
        }
        /// <summary>
        /// Pushes without hiding the current top, so the previous panel stays on screen beneath the
        /// new one.
        /// </summary>
        public void Overlay(IUIBase ui)
        {
            if (CurrentUI == ui)
            {
                UDebug.LogError("Overlay Current Again !");
            }
            
            _currentUIStack.Push(ui);
            if (!CurrentUI.IsVisible)
            {
                CurrentUI.SetVisible(true);
            }
            else if (!CurrentUI.IsLoad)
            {
                CurrentUI.Load();
                CurrentUI.Init();
            }
        }

        /// <summary>
        /// Reset to a UI
        /// All cached UI will be destroy！！
        /// </summary>
        public void ResetTo(IUIBase ui)
        {
            // Loaded panels are unloaded, and unloaded ones are only hidden if flagged visible;
            // afterwards the stack holds just ui.
            while (_currentUIStack.Count > 0)
            {
                IUIBase pop = _currentUIStack.Pop();
                if (pop.IsLoad)
                {
                    pop.UnLoad();
                }
                else
                {
                    if (pop.IsVisible)
                    {
                        pop.SetVisible(false);
                    }
                }
            }
            _currentUIStack.Push(ui);
            if (!CurrentUI.IsVisible)
            {
                CurrentUI.SetVisible(true);
            }
            else if (!CurrentUI.IsLoad)
            {
                CurrentUI.Load(); CurrentUI.Init();
            }
        }

        public void UnloadHistoryUI()
        {
            // Unloads every loaded panel in the history, the current one included, but keeps the
            // stack. A later Backward reloads the new top through SetVisible.
            IUIBase[] historyArray = _currentUIStack.ToArray();
            for (int i = 0; i < historyArray.Length; i++)
            {
                if (historyArray[i].IsLoad)
                {
                    historyArray[i].UnLoad();
                }
            }
        }

        /// <summary>
        /// Empties both stacks and unloads every loaded panel. Each UnLoad also removes that panel
        /// from componentList.
        /// </summary>
        internal void ClearAll()
        {
            while (_currentUIStack.Count > 0)
            {
                IUIBase pop = _currentUIStack.Pop();
                if (pop.IsLoad)
                {
                    pop.UnLoad();
                }
            }

            while (_cacheUIStack.Count > 0)
            {
                IUIBase pop = _cacheUIStack.Pop();
                if (pop != null && pop.IsLoad)
                {
                    pop.UnLoad();
                }
            }
        }

        /// <summary>
        /// CurrentUI
        /// </summary>
        public IUIBase CurrentUI
        {
            // Null when the stack is empty.
            get
            {
                if (_currentUIStack.Count > 0)
                    return _currentUIStack.Peek();
                else
                    return null;
            }
        }
        #endregion
    }
}
