/*
 * Draws an IMGUI debug menu with a toggle button whose "DebugPut" entry shows or hides a draggable
 * console window. Messages arrive through Application.logMessageReceived only while the component
 * is enabled and are kept in a list. When restrictLogCount is set, the oldest messages are dropped
 * once the list grows past maxLogs. The console can clear the list or collapse it, which hides
 * warnings and any message equal to the entry just before it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TestMenu : MonoBehaviour
{
    public bool isMenu;
   
    struct Log
    {
        public string message;
        public string stackTrace;
        public LogType type;
    }

    private static readonly Dictionary<LogType, Color> logTypeColors = new Dictionary<LogType, Color>
    {
        { LogType.Assert, Color.white },
        { LogType.Error, Color.red },
        { LogType.Exception, Color.red },
        { LogType.Log, Color.white },
        { LogType.Warning, Color.yellow },
    };

    public KeyCode toggleKey = KeyCode.BackQuote;                     // Tilda
    /// <summary>
    /// maxLogs is applied only when restrictLogCount is true. Otherwise the list grows without
    /// bound until it is cleared.
    /// </summary>
    public int maxLogs = 1000;
    public bool restrictLogCount;

    private readonly List<Log> logs = new List<Log>();
    private Vector2 scrollPosition;
    private bool visible;
    private bool collapse;

    private const string windowTitle = "Console";
    private const int margin = 40;
    private const int startX = 200;
    
    private int deltaWidth = 200;
    private int deltaHeigh = 50;
    
     private List<int> orlist = new List<int>();
     private List<int> list = new List<int>();

    /// <summary>
    /// This rect is in window-local coordinates and is passed to GUI.DragWindow, so only presses
    /// inside it move the console.
    /// </summary>
    private readonly Rect titleBarRect = new Rect(startX, 0, 1000, 80);
    /// <summary>
    /// The result of GUILayout.Window is written back each frame, so position changes from dragging
    /// persist.
    /// </summary>
    private Rect windowRect = new Rect(400, margin, 800, 800);

    private static readonly GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
    private static readonly GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

    private void Awake()
    {

    }

    private void Start ()
    {
        
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler from staying
        // registered once the component is disabled or destroyed.
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    private void Update()
    {
    }

    void OnGUI()
    {
        GUIStyle style = new GUIStyle();
        style.fontSize = 30;
        
        GUIStyleState state = new GUIStyleState();
        state.textColor = Color.white;
        style.normal = state;
        
        GUIStyleState stateA = new GUIStyleState();
        stateA.textColor = Color.blue;
        style.active = stateA;
        style.hover = stateA;
        
        // This button flips isMenu, and SetButton draws the menu buttons only while isMenu is
        // true.
        if (GUILayout.Button("测试菜单",style, GUILayout.Width(deltaWidth), GUILayout.Height(40)))
        {
            if (isMenu)
            {
                isMenu = false;
            }
            else
            {
                isMenu = true;
            }
        }
       
        SetButton(style);
       

        // visible changes only through the DebugPut button, so the console stays open even after
        // the menu is hidden.
        if (!visible)
        {
            return;
        }
    
        // The ID 1 identifies this window to IMGUI across frames.
        windowRect = GUILayout.Window(1, windowRect, DrawConsoleWindow, windowTitle);
    }

    public void SetButton(GUIStyle style)
    {
        if (isMenu)
        {
            if (GUI.Button(new Rect(0, 60, deltaWidth, deltaHeigh),"DebugPut", style))
            {
                visible = !visible;
            }

            if (GUI.Button(new Rect(0, 110, deltaWidth, deltaHeigh), "tester 测试2", style))
            {
            
            }
            if (GUI.Button(new Rect(0, 160, deltaWidth, deltaHeigh), "tester 测试3", style))
            {
           
            }
            if (GUI.Button(new Rect(200, 60, deltaWidth, deltaHeigh), "tester 测试4", style))
            {
             
            }
            if (GUI.Button(new Rect(200, 110, deltaWidth, deltaHeigh), "tester 测试5", style))
            {
            
            }
            if (GUI.Button(new Rect(200, 160, deltaWidth, deltaHeigh), "tester 测试6", style))
            {
            
            }
        }
    }

    void DrawConsoleWindow(int windowID)
    {
        DrawLogsList();
        DrawToolbar();
        GUI.DragWindow(titleBarRect);
    }

    void DrawLogsList()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        // Iterate through the recorded logs.
        for (var i = 0; i < logs.Count; i++)
        {
            var log = logs[i];

            // Combine identical messages if collapse option is chosen.
            if (collapse && i > 0)
            {
                // The comparison is with the previous stored entry, not the previous shown one.
                // With collapse on, "a","a","b","a" displays "a","b","a", and any warning after
                // index 0 is hidden.
                var previousMessage = logs[i - 1].message;

                if (log.type == LogType.Warning)
                {
                    continue;
                }
                if (log.message == previousMessage)
                {
                    continue;
                }
            }

            // Every LogType value has an entry in logTypeColors, so this lookup finds a colour for
            // each log.
            GUI.contentColor = logTypeColors[log.type];

            GUIStyle style = new GUIStyle();
            style.fontSize = 30;
            GUILayout.Label(log.message, style, GUILayout.Height(50));
        }

        GUILayout.EndScrollView();

        // The colour is reset so GUI drawn later is not tinted by the last log's colour.
        GUI.contentColor = Color.white;
    }

    void DrawToolbar()
    {
        GUILayout.BeginHorizontal();

        GUIStyle style = new GUIStyle();
        style.fontSize = 30;

        if (GUILayout.Button(clearLabel,style,GUILayout.Width(800), GUILayout.Height(50)))
        {
            logs.Clear();
        }

        collapse = GUILayout.Toggle(collapse, collapseLabel, style, GUILayout.ExpandWidth(false));

        GUILayout.EndHorizontal();
    }

    public void HandleLog(string message, string stackTrace, LogType type)
    {
        logs.Add(new Log
        {
            message = message,
            stackTrace = stackTrace,
            type = type,
        });

        TrimExcessLogs();
    }

    private void TrimExcessLogs()
    {
        if (!restrictLogCount)
        {
            return;
        }

        // For example, with 1005 logs and maxLogs 1000, amountToRemove is 5, so the five oldest
        // entries at the front are removed.
        var amountToRemove = Mathf.Max(logs.Count - maxLogs, 0);

        if (amountToRemove == 0)
        {
            return;
        }

        logs.RemoveRange(0, amountToRemove);
    }
}
