/*
 * Runs an in-game debug overlay that captures Unity log messages and draws them with IMGUI,
 * alongside a browsable scene hierarchy, a per-object component field inspector, and runtime
 * stats. Update counts frames for the FPS reading and toggles the overlay on F2 or a four-finger
 * downward swipe. OnGUI rescales the shared GUI skin on each pass, then draws the side menu and
 * one page chosen by menuIndex. HandleLog feeds a capped list that the log page filters and
 * searches. The scene page builds a cached tree of SenceInfo nodes on demand; Clear drops that
 * cache on enable and disable.
 */
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.EventSystems;
using LogToScreen;

namespace LogToScreen
{
    public class LogToScreen : MonoBehaviour
    {
        /// <summary>
        /// Maps each touching fingerId to the screen y where that finger was first seen during the
        /// current four-finger gesture.
        /// </summary>
        Dictionary<int, float> touchs = new Dictionary<int, float>();

        /// <summary>
        /// Entries 1 and 2 are rewritten at runtime so their buttons show the opposite action;
        /// indices 4 to 6 are the pages matched in OnGUI.
        /// </summary>
        string[] menuName = { "关闭", "不接收", "不提示", "关灯", "Log信息", "场景信息", "其他信息" };
        int menuIndex = 4;//当前Menu子集
        bool isShow = false;//是否显示log
        bool neverGet = false;//不接收log
        bool neverShow = false;//不提示log
        /// <summary>
        /// Number of full-screen black boxes stacked behind the overlay: 0, 1 or 5, so higher
        /// values darken the game view more.
        /// </summary>
        int showLight = 1;//灯
        Vector2 drawMenuScrollView = Vector2.zero;//menu区域的scrollView

        //log信息
        List<LogData> m_logs = new List<LogData>();//存储log集合
        /// <summary>
        /// Only one of these three filters is set at a time by the filter buttons; all false means
        /// every entry is shown.
        /// </summary>
        bool showError = false;//是否显示错误信息
        bool showWarning = false;//是否显示警告信息
        bool showLog = false;//是否显示普通log
        bool lockProgress = false;//锁定log信息
        /// <summary>
        /// When the list holds this many entries, HandleLog drops the oldest before adding, so at
        /// most 500 are kept.
        /// </summary>
        int logMaxLength = 500;//最大log缓存数
        int errorNum = 0;//错误数
        int warningNum = 0;//警告数
        int logNum = 0;//log数
        bool isSearch = false;//是否搜索
        List<LogData> searchList = new List<LogData>();//搜索log
        Vector2 drawLogInfoScrollView = Vector2.zero;//log显示区域
        Vector2 drawLogButtonScroll = Vector2.zero;//log按钮区域
        string findStr = "";//查找字符串
        string buttonLockInfo = "释放";

        //场景信息
        int senceInfoMenu = 1;//当前场景子集
        Vector2 drawSenceButtonScroll = Vector2.zero;//场景按钮区域
        Vector2 drawSenceScrollView = Vector2.zero;//场景层级信息
        /// <summary>
        /// Maps each scene root to the root node of a tree built by SetDrawSenceData; an empty
        /// dictionary makes DrawSenceInfo rebuild it.
        /// </summary>
        Dictionary<Transform, SenceInfo> transSenceInfo = new Dictionary<Transform, SenceInfo>();//节点信息
        Vector2 drawOneSenceScrollView = Vector2.zero;//单个节点显示区域
        SenceInfo scenceTargetInfo = null;
        /// <summary>
        /// Expanded state for each component on the inspected object, matched by the index that
        /// GetComponents returns; it grows lazily in DrawOneSenceInfo.
        /// </summary>
        List<bool> scenceScriptOpen = new List<bool>();

        //其他信息
        StringBuilder otherBuilder = new StringBuilder();
        /// <summary>
        /// The peak is only updated while the other-info page is being drawn, so it reflects
        /// samples taken there.
        /// </summary>
        long maxGCMemory = 0;//GC的内存峰值
        long tempGCMemory = 0;//GC当前内存

        int fontSize;//字体大小
        float buttonWidth;//按钮宽度
        float buttonHeight;//按钮高度
        float smallButtonWidth;//小按钮宽度
        float scrollbarButtonWidth;//滚轮宽度
        float ratioW, ratioH;//缩放比
        float ratio;//实际缩放比

        #region FPS
        /// <summary>
        /// FPS averaging state: per-frame rates are summed in accum over frames until timeleft runs
        /// out after updateInterval seconds.
        /// </summary>
        private float updateInterval = 0.5f;
        private float accum = 0f;
        private int frames = 0;
        private string sFPS = "";
        private float fps = 0.0f;
        private string color = "";
        private GUIStyle style;
        private float timeleft;
        #endregion


        /// <summary>
        /// Keeps the overlay alive across scene loads; on non-mobile platforms errors do not pop
        /// the overlay open by default.
        /// </summary>
        void Awake()
        {
            DontDestroyOnLoad(this);
            if (!Application.isMobilePlatform) neverShow = true;
        }

        void Start()
        {
            timeleft = updateInterval;
        }

        void Clear()
        {
            transSenceInfo.Clear();
            scenceTargetInfo = null;
            scenceScriptOpen.Clear();
        }

        /// <summary>
        /// Drops the cached scene tree and subscribes to log messages unless receiving is switched
        /// off.
        /// </summary>
        internal void OnEnable()
        {
            Clear();
            // Removing first keeps a repeated enable from subscribing HandleLog twice; removing a
            // handler that was never added does nothing.
            Application.logMessageReceived -= HandleLog;
            if (!neverGet) Application.logMessageReceived += HandleLog;
        }

        internal void OnDisable()
        {
            Clear();
            Application.logMessageReceived -= HandleLog;
        }

        /// <summary>
        /// While the overlay is shown (value true), the first EventSystem and StandaloneInputModule
        /// found are disabled, so taps on the overlay do not also reach the game UI; hiding
        /// re-enables them.
        /// </summary>
        void SetClickEnable(bool value)
        {
            EventSystem eventSystem = FindObjectOfType<EventSystem>();
            if (eventSystem != null) eventSystem.enabled = !value;
            StandaloneInputModule standaloneInputModule = FindObjectOfType<StandaloneInputModule>();
            if (standaloneInputModule != null) standaloneInputModule.enabled = !value;
        }

        /// <summary>
        /// FPS runs on every frame, whether or not the overlay is visible, so the reading stays
        /// current.
        /// </summary>
        void Update()
        {
            FPS();
            if (Input.GetKeyUp(KeyCode.F2))
            {
                isShow = !isShow;
                SetClickEnable(isShow);
            }
            if (!isShow)
            {
                // A gesture counts only while exactly four fingers are down; lifting or adding a
                // finger resets the recorded start positions.
                if (Input.touchCount == 4)
                {
                    int swipedCount = 0;
                    for (int i = 0; i < Input.touches.Length; i++)
                    {
                        Touch touch = Input.touches[i];
                        if (!touchs.ContainsKey(touch.fingerId))
                        {
                            // The first y seen for a finger is kept as its start point for the
                            // rest of the gesture.
                            touchs.Add(touch.fingerId, touch.position.y);
                        }
                        // Unity screen y grows upward, so a drop of 100 pixels or more means the
                        // finger moved down; for example, a start of 500 and a current y of 390
                        // counts.
                        if (touchs[touch.fingerId] - touch.position.y >= 100) swipedCount++;
                    }
                    if (swipedCount >= 4)
                    {
                        isShow = !isShow;
                        SetClickEnable(isShow);
                    }
                }
                else
                {
                    // Clearing here means the next four-finger contact records fresh start points.
                    touchs.Clear();
                }
            }
        }

        /// <summary>
        /// Sizes are recomputed on every GUI pass from a 1136x640 reference, and the skin changes
        /// apply to all IMGUI drawing that uses the shared skin.
        /// </summary>
        internal void OnGUI()
        {
            ratioW = Screen.width / 1136f;
            ratioH = Screen.height / 640f;
            // The larger axis ratio wins; at 2272x1280 both ratios are 2, giving font size 48,
            // button width 180 and button height 80.
            ratio = Math.Max(ratioW, ratioH);
            fontSize = (int)(24 * ratio);
            buttonWidth = 90 * ratio;
            buttonHeight = 40 * ratio;
            smallButtonWidth = 70 * ratio;
            scrollbarButtonWidth = 40 * ratio;
            GUI.skin.label.fontSize = fontSize;
            GUI.skin.label.normal.textColor = Color.white;
            GUI.skin.label.alignment = TextAnchor.UpperLeft;
            GUI.skin.box.fontSize = fontSize;
            GUI.skin.button.fontSize = fontSize;
            GUI.skin.textField.fontSize = fontSize;
            GUI.skin.verticalScrollbar.fixedWidth = scrollbarButtonWidth;
            GUI.skin.verticalScrollbarThumb.fixedWidth = scrollbarButtonWidth;
            if (isShow)
            {
                GUI.backgroundColor = Color.black;
                // Each semi-transparent black box darkens the view further, so showLight sets how
                // opaque the backdrop is.
                for (int i = 0; i < showLight; i++) GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "");
                GUI.backgroundColor = Color.white;
                GUILayout.BeginHorizontal();
                DrawMenu();
                GUILayout.BeginVertical();
                // Only indices 4 to 6 are pages; the other menu entries act immediately as toggles
                // in DrawMenu and never become menuIndex.
                switch (menuIndex)
                {
                    case 4:
                        DrawLog();
                        break;
                    case 5:
                        DrawSence();
                        break;
                    case 6:
                        DrawOther();
                        break;
                }
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
            }
            else
            {
                GUILayout.Label(sFPS);
            }
        }

        /// <summary>
        /// Index 0 hides the overlay, 1 toggles log capture, 2 toggles the error popup, 3 cycles
        /// the backdrop, and the rest switch pages.
        /// </summary>
        void DrawMenu()
        {
            GUILayout.Space(5);
            drawMenuScrollView = GUILayout.BeginScrollView(drawMenuScrollView, GUILayout.Width(buttonWidth + 40), GUILayout.Height(Screen.height));
            for (int i = 0; i < menuName.Length; i++)
            {
                if (i != 0) GUILayout.Space(10);
                if (GUILayout.Button(menuName[i], GUILayout.Height(buttonHeight)))
                {
                    if (i == 0)
                    {
                        isShow = !isShow;
                        SetClickEnable(isShow);
                    }
                    else if (i == 1)
                    {
                        neverGet = !neverGet;
                        // The label shows the action the next press will take, so it flips along
                        // with the flag.
                        menuName[i] = neverGet ? "接收" : "不接收";
                        // Unsubscribing before a conditional resubscribe keeps at most one
                        // HandleLog registration whichever way the flag goes.
                        Application.logMessageReceived -= HandleLog;
                        if (!neverGet) Application.logMessageReceived += HandleLog;
                    }
                    else if (i == 2)
                    {
                        neverShow = !neverShow;
                        menuName[i] = neverShow ? "提示" : "不提示";
                    }
                    else if (i == 3)
                    {
                        // Cycles the backdrop through 1, 5 and 0 boxes, then back to 1.
                        if (showLight == 0) showLight = 1;
                        else if (showLight == 1) showLight = 5;
                        else showLight = 0;
                    }
                    else if (i == 4)
                    {
                        // Opening the log page also returns the scene page to its full tree view
                        // for the next time it is opened.
                        menuIndex = i;
                        senceInfoMenu = 1;
                    }
                    else
                    {
                        menuIndex = i;
                    }
                }
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Each message becomes a LogData with its stack collapsed; assert, exception and error
        /// messages open the overlay unless popups are turned off.
        /// </summary>
        void HandleLog(string logString, string stackTrace, LogType type)
        {
            LogData data = new LogData();
            data.log = logString;
            data.stack = stackTrace;
            data.type = type;
            data.show = false;
            // Removing index 0 shifts the whole list, keeping it as a sliding window of the newest
            // messages.
            if (m_logs.Count >= logMaxLength) m_logs.RemoveAt(0);
            m_logs.Add(data);
            if (!neverShow)
            {
                if (type == LogType.Assert || type == LogType.Exception || type == LogType.Error)
                {
                    isShow = true;
                    SetClickEnable(isShow);
                }
            }
        }

        void DrawLog()
        {
            GUILayout.BeginHorizontal();
            DrawLogButton();
            DrawLogInfo();
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Draws either the full list or the last search snapshot, applies the active type filter,
        /// and recounts the totals per type on each pass.
        /// </summary>
        void DrawLogInfo()
        {
            Vector2 tempLogScrollView = GUILayout.BeginScrollView(drawLogInfoScrollView, GUILayout.Height(Screen.height));
            // Counts cover the drawn source list before filtering; DrawLogButton runs earlier in
            // the same pass, so its labels show the previous pass's totals.
            errorNum = 0;
            warningNum = 0;
            logNum = 0;
            List<LogData> showData = null;
            if (isSearch)
            {
                showData = searchList;
            }
            else
            {
                showData = m_logs;
            }
            for (int i = 0; i < showData.Count; i++)
            {
                LogData data = showData[i];
                if (data.type == LogType.Log) logNum++;
                else if (data.type == LogType.Warning) warningNum++;
                else errorNum++;
                // Each filter keeps only its own types: errors include Error, Exception and
                // Assert, since every other type except Log and Warning is counted as an error.
                if (showLog && data.type != LogType.Log) continue;
                if (showWarning && data.type != LogType.Warning) continue;
                if (showError && (data.type != LogType.Error && data.type != LogType.Exception && data.type != LogType.Assert)) continue;
                if (i != 0) GUILayout.Space(5);
                GUILayout.BeginHorizontal();
                if (data.show) GUI.contentColor = Color.green;
                // LogData is a class, so toggling here changes the same object held in both m_logs
                // and searchList.
                if (GUILayout.Button(data.show ? "隐藏" : "显示", GUILayout.Width(smallButtonWidth))) data.show = !data.show;
                GUI.contentColor = Color.white;
                GUILayout.Space(5);
                GUILayout.BeginVertical();
                if (data.type == LogType.Error || data.type == LogType.Assert || data.type == LogType.Exception) GUI.contentColor = Color.red;
                else if (data.type == LogType.Warning) GUI.contentColor = Color.yellow;
                GUILayout.Label(data.log);
                if (data.show) GUILayout.Label(data.stack);
                GUI.contentColor = Color.white;
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            // When locked, the user's scroll position is kept; otherwise y is set to
            // float.MaxValue so the next pass shows the newest entries at the bottom.
            if (lockProgress)
            {
                drawLogInfoScrollView = tempLogScrollView;
            }
            else
            {
                drawLogInfoScrollView = new Vector2(0, float.MaxValue);
            }
        }

        void DrawLogButton()
        {
            // Each filter button resets the scroll and collapses every stack trace in m_logs so
            // the new view starts compact.
            drawLogButtonScroll = GUILayout.BeginScrollView(drawLogButtonScroll, GUILayout.Width(buttonWidth + 40));
            if (GUILayout.Button("全部", GUILayout.Height(buttonHeight)))
            {
                showError = false;
                showWarning = false;
                showLog = false;
                drawLogInfoScrollView = Vector2.zero;
                for (int i = 0; i < m_logs.Count; i++) m_logs[i].show = false;
            }
            GUILayout.Space(10);
            GUI.contentColor = Color.red;
            if (GUILayout.Button("错误", GUILayout.Height(buttonHeight)))
            {
                showError = true;
                showWarning = false;
                showLog = false;
                drawLogInfoScrollView = Vector2.zero;
                for (int i = 0; i < m_logs.Count; i++) m_logs[i].show = false;
            }
            GUI.contentColor = Color.white;
            GUILayout.Space(10);
            GUI.contentColor = Color.yellow;
            if (GUILayout.Button("警告", GUILayout.Height(buttonHeight)))
            {
                showError = false;
                showWarning = true;
                showLog = false;
                drawLogInfoScrollView = Vector2.zero;
                for (int i = 0; i < m_logs.Count; i++) m_logs[i].show = false;
            }
            GUI.contentColor = Color.white;
            GUILayout.Space(10);
            if (GUILayout.Button("日志", GUILayout.Height(buttonHeight)))
            {
                showError = false;
                showWarning = false;
                showLog = true;
                drawLogInfoScrollView = Vector2.zero;
                for (int i = 0; i < m_logs.Count; i++) m_logs[i].show = false;
            }
            GUILayout.Space(10);
            if (GUILayout.Button(buttonLockInfo, GUILayout.Height(buttonHeight)))
            {
                lockProgress = !lockProgress;
                buttonLockInfo = lockProgress ? "锁住" : "释放";
            }
            GUILayout.Space(10);
            // Clearing empties only m_logs; an active search keeps its own list until it is
            // cancelled.
            if (GUILayout.Button("清空", GUILayout.Height(buttonHeight)))
            {
                m_logs.Clear();
                drawLogInfoScrollView = Vector2.zero;
            }
            GUILayout.Space(5);
            GUI.contentColor = Color.red;
            GUILayout.Label("错误：" + errorNum);
            GUI.contentColor = Color.yellow;
            GUILayout.Label("警告：" + warningNum);
            GUI.contentColor = Color.white;
            GUILayout.Label("日志：" + logNum);
            GUILayout.Space(5);
            findStr = GUILayout.TextField(findStr);
            GUILayout.Space(10);
            // Search takes a snapshot: messages that arrive later are not added until the button
            // is pressed again.
            if (GUILayout.Button("搜索", GUILayout.Height(buttonHeight)))
            {
                isSearch = true;
                searchList.Clear();
                for (int i = 0; i < m_logs.Count; i++)
                {
                    LogData data = m_logs[i];
                    // Matches on either the message or the stack trace; an empty findStr makes
                    // IndexOf return 0, so every entry matches.
                    if (data.log.IndexOf(findStr) != -1 || data.stack.IndexOf(findStr) != -1) searchList.Add(data);
                }
                drawLogInfoScrollView = Vector2.zero;
            }
            GUILayout.Space(10);
            if (GUILayout.Button("取消", GUILayout.Height(buttonHeight)))
            {
                isSearch = false;
                findStr = "";
                searchList.Clear();
                drawLogInfoScrollView = Vector2.zero;
            }
            GUILayout.EndScrollView();
        }

        void DrawSence()
        {
            GUILayout.BeginHorizontal();
            DrawSenceButton();
            switch (senceInfoMenu)
            {
                case 1:
                    DrawSenceInfo();
                    break;
                case 2:
                    DrawOneSenceInfo();
                    break;
            }
            GUILayout.EndHorizontal();
        }

        void DrawSenceButton()
        {
            drawSenceButtonScroll = GUILayout.BeginScrollView(drawSenceButtonScroll, GUILayout.Width(buttonWidth + 40));
            if (GUILayout.Button("刷新", GUILayout.Height(buttonHeight)))
            {
                RefreshDrawSenceData();
            }
            GUILayout.Space(5);
            if (GUILayout.Button("全部信息", GUILayout.Height(buttonHeight)))
            {
                senceInfoMenu = 1;
            }
            GUILayout.Space(5);
            if (GUILayout.Button("目标信息", GUILayout.Height(buttonHeight)))
            {
                senceInfoMenu = 2;
            }
            GUILayout.EndScrollView();
        }

        /// <summary>
        /// Rebuilds the tree from every loaded Transform, keeping only roots that belong to a scene
        /// and skipping the root that carries this overlay.
        /// </summary>
        void RefreshDrawSenceData()
        {
            scenceTargetInfo = null;
            scenceScriptOpen.Clear();
            transSenceInfo.Clear();
            // This call also returns inactive objects and assets that are not in any scene, hence
            // the scene validity check below.
            Transform[] ts = Resources.FindObjectsOfTypeAll<Transform>();
            for (int i = 0; i < ts.Length; i++)
            {
                Transform t = ts[i];
                if (!t.gameObject.scene.IsValid()) continue;
                if (t.parent != null) continue;
                // Skips the root that carries this overlay so it does not list itself in the tree.
                if (t.GetComponent<LogToScreen>() != null) continue;
                SenceInfo info = new SenceInfo();
                transSenceInfo.Add(t, info);
                SetDrawSenceData(t, info, 0);
            }
        }

        /// <summary>
        /// Recursively mirrors the hierarchy under t, storing depth in layer and starting every
        /// node collapsed; the result is a snapshot that later child changes do not update.
        /// </summary>
        void SetDrawSenceData(Transform t, SenceInfo info, int layer)
        {
            info.layer = layer;
            info.trans = t;
            info.isOpen = false;
            info.list = new Dictionary<Transform, SenceInfo>();
            if (t.childCount > 0)
            {
                foreach (Transform tran in t)
                {
                    SenceInfo data = new SenceInfo();
                    info.list.Add(tran, data);
                    SetDrawSenceData(tran, data, layer + 1);
                }
            }
        }

        void DrawSenceInfo()
        {
            // Builds the tree lazily the first time the page is drawn after Clear or startup.
            if (transSenceInfo.Count <= 0) RefreshDrawSenceData();
            drawSenceScrollView = GUILayout.BeginScrollView(drawSenceScrollView);
            foreach (SenceInfo info in transSenceInfo.Values)
            {
                RefreshDrawSenceInfo(info);
            }
            GUILayout.EndScrollView();
        }

        void RefreshDrawSenceInfo(SenceInfo info)
        {
            // A destroyed Transform compares equal to null in Unity, so stale nodes and their
            // subtrees are skipped until the next refresh.
            if (info.trans == null) return;
            GUILayout.BeginHorizontal();
            // The first button toggles the object's own active flag, so the checkmark reflects
            // activeSelf rather than activeInHierarchy.
            if (GUILayout.Button(info.trans.gameObject.activeSelf ? "√" : " ", GUILayout.Width(smallButtonWidth))) info.trans.gameObject.SetActive(!info.trans.gameObject.activeSelf);
            if (info == scenceTargetInfo) GUI.contentColor = Color.yellow;
            if (GUILayout.Button("查看", GUILayout.Width(smallButtonWidth)))
            {
                senceInfoMenu = 2;
                scenceTargetInfo = info;
                scenceScriptOpen.Clear();
            }
            GUI.contentColor = Color.white;
            // Indents by one small-button width per depth level; for example, a node at layer 2 is
            // shifted by twice smallButtonWidth.
            GUILayout.Space(info.layer * smallButtonWidth);
            // Nodes without children get blank space of the same width so names stay aligned with
            // expandable siblings.
            if (info.list.Count > 0)
            {
                if (GUILayout.Button(info.isOpen ? "-" : "+", GUILayout.Width(smallButtonWidth))) info.isOpen = !info.isOpen;
            }
            else
            {
                GUILayout.Space(smallButtonWidth);
            }
            // An object that is active itself but sits under an inactive parent is drawn gray,
            // since only activeInHierarchy is checked.
            if (info.trans.gameObject.activeInHierarchy) GUI.contentColor = Color.white;
            else GUI.contentColor = Color.gray;
            GUILayout.Label(info.trans.name);
            GUI.contentColor = Color.white;
            GUILayout.EndHorizontal();
            if (info.isOpen)
            {
                foreach (SenceInfo data in info.list.Values)
                {
                    RefreshDrawSenceInfo(data);
                }
            }
        }

        /// <summary>
        /// Lists the inspected object's MonoBehaviours and, when one is expanded, its instance
        /// fields read by reflection, plus any sprite or text field it declares.
        /// </summary>
        void DrawOneSenceInfo()
        {
            if (scenceTargetInfo != null && scenceTargetInfo.trans != null)
            {
                drawOneSenceScrollView = GUILayout.BeginScrollView(drawOneSenceScrollView);
                GUILayout.BeginHorizontal();
                GUILayout.Space(smallButtonWidth + 8);
                GUI.contentColor = Color.yellow;
                GUILayout.Label("节点名称：" + scenceTargetInfo.trans.name);
                GUI.contentColor = Color.white;
                GUILayout.EndHorizontal();
                MonoBehaviour[] mbs = scenceTargetInfo.trans.GetComponents<MonoBehaviour>();
                for (int i = 0; i < mbs.Length; i++)
                {
                    MonoBehaviour mb = mbs[i];
                    Type type = mb.GetType();
                    // Adds a collapsed entry for each component index not yet seen, so the list
                    // follows the current component count.
                    if (i >= scenceScriptOpen.Count) scenceScriptOpen.Add(false);
                    GUILayout.BeginHorizontal();
                    if (GUILayout.Button(scenceScriptOpen[i] ? "-" : "+", GUILayout.Width(smallButtonWidth))) scenceScriptOpen[i] = !scenceScriptOpen[i];
                    GUI.contentColor = Color.green;
                    GUILayout.Label("脚本名称：" + type.Name);
                    GUI.contentColor = Color.white;
                    GUILayout.EndHorizontal();
                    // DeclaredOnly limits the listing and the lookups below to fields declared on
                    // the component's own runtime type, not on its base classes.
                    BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance;
                    if (scenceScriptOpen[i])
                    {
                        FieldInfo[] fInfo = type.GetFields(bindingFlags);
                        foreach (FieldInfo f in fInfo)
                        {
                            GUILayout.BeginHorizontal();
                            GUILayout.Space(smallButtonWidth + 8);
                            GUILayout.Label(f.Name + "=" + f.GetValue(mb));
                            GUILayout.EndHorizontal();
                        }
                    }
                    // Any component whose own type declares a field named m_Sprite gets its sprite
                    // texture drawn under it, whether or not it is expanded.
                    FieldInfo imageFi = type.GetField("m_Sprite", bindingFlags);
                    if (imageFi != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(smallButtonWidth + 8);
                        GUI.contentColor = Color.green;
                        GUILayout.Label("图片如下：");
                        GUI.contentColor = Color.white;
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(smallButtonWidth + 8);
                        Sprite sprite = (Sprite)imageFi.GetValue(mb);
                        if (sprite != null) GUILayout.Label(sprite.texture);
                        GUILayout.EndHorizontal();
                    }
                    FieldInfo labelFi = type.GetField("m_Text", bindingFlags);
                    if (labelFi != null)
                    {
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(smallButtonWidth + 8);
                        GUI.contentColor = Color.green;
                        GUILayout.Label("内容如下：");
                        GUI.contentColor = Color.white;
                        GUILayout.EndHorizontal();
                        GUILayout.BeginHorizontal();
                        GUILayout.Space(smallButtonWidth + 8);
                        GUILayout.Label(labelFi.GetValue(mb).ToString());
                        GUILayout.EndHorizontal();
                    }
                }
                GUILayout.EndScrollView();
            }
        }

        /// <summary>
        /// Rebuilds the stats text on each pass from the cached FPS string, real time since
        /// startup, active scene name and managed heap size.
        /// </summary>
        void DrawOther()
        {
            if (style == null)
            {
                style = new GUIStyle(GUI.skin.label);
                style.alignment = TextAnchor.MiddleLeft;
            }
            // Reuses one StringBuilder by emptying it rather than allocating a new one on each GUI
            // pass.
            otherBuilder.Remove(0, otherBuilder.Length);
            otherBuilder.AppendFormat("游戏帧数：<color=#00FF00>{0}</color>\n", sFPS + " FPS");
            otherBuilder.AppendFormat("运行时间：<color=#00FF00>{0}</color>\n", Time.realtimeSinceStartup.ToString("F1") + " 秒");
            otherBuilder.AppendFormat("场景名称：<color=#00FF00>{0}</color>\n", SceneManager.GetActiveScene().name);
            otherBuilder.AppendFormat("系统当前支持的最大代数：<color=#00FF00>{0}</color>\n", GC.MaxGeneration);
            // Passing false reads the current managed heap size without forcing a collection
            // first.
            tempGCMemory = GC.GetTotalMemory(false);
            maxGCMemory = tempGCMemory > maxGCMemory ? tempGCMemory : maxGCMemory;
            // Bytes are converted to megabytes; for example, 52428800 bytes gives 50.0 M.
            otherBuilder.AppendFormat("GC分配的总内存：<color=#00FF00>{0}</color>\n", (tempGCMemory / 1024f / 1024f).ToString("0.0 M"));
            otherBuilder.AppendFormat("GC分配的内存峰值：<color=#00FF00>{0}</color>\n", (maxGCMemory / 1024f / 1024f).ToString("0.0 M"));
            GUILayout.Label(otherBuilder.ToString());
        }

        /// <summary>
        /// Averages per-frame rates over each half-second window rather than taking 1/deltaTime of
        /// a single frame, which smooths the reading.
        /// </summary>
        void FPS()
        {
            timeleft -= Time.deltaTime;
            // Dividing timeScale by deltaTime gives the frame rate scaled by the time scale; at 60
            // frames per second and timeScale 1 each frame adds 60.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;
            if (timeleft <= 0.0f)
            {
                // For example, 30 frames that each add 60 give accum 1800, and 1800 / 30 = 60.
                fps = (accum / frames);
                // Rates of 30 or more get one color, rates above 10 a second, and 10 or below a
                // third, each wrapped in a rich-text color tag.
                color = (fps >= 30) ? "<color=#00ff00>" : ((fps > 10) ? "<color=#ff0000>" : "<color=#ff7f00>");
                sFPS = color + fps.ToString("f2") + "</color>";
                timeleft = updateInterval;
                accum = 0.0f;
                frames = 0;
            }
        }

        /// <summary>
        /// One captured message; show controls whether its stack trace is expanded in the list.
        /// </summary>
        private class LogData
        {
            public string log;
            public string stack;
            public LogType type;
            public bool show;
        }

        /// <summary>
        /// One node of the cached scene tree: its Transform, depth from the root, expanded state,
        /// and child nodes keyed by Transform.
        /// </summary>
        private class SenceInfo
        {
            public int layer;
            public Transform trans;
            public bool isOpen;
            public Dictionary<Transform, SenceInfo> list;
        }
    }
}
