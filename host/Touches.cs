// The device side of the Unity player: touches read from a touch file, one command a line, and the
// screen printed as text. Commands (a '#' starts a comment):
//   wait <n> | wait <s>s | until <path> [s] | click <path> | hold <path> [s] | type <path> <text> | tap <x> <y> | print
//   | drag <path> <dx> <dy>
// A path is a full hierarchy path or any trailing part of one: the first active object whose path
// ends with it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public sealed class Touches
{
    private readonly List<string> m_lines = new List<string>();
    private int m_next;

    public Touches(string file)
    {
        foreach (string raw in File.ReadAllLines(file))
        {
            string line = StripComment(raw).Trim();
            if (line.Length > 0)
            {
                m_lines.Add(line);
            }
        }
    }

    public bool Done
    {
        get { return m_next >= m_lines.Count; }
    }

    public int Left
    {
        get { return m_lines.Count - m_next; }
    }

    // A '#' at the start of a line or after a space starts a comment.
    private static string StripComment(string line)
    {
        for (int i = 0; i < line.Length; i++)
        {
            if (line[i] == '#' && (i == 0 || char.IsWhiteSpace(line[i - 1])))
            {
                return line.Substring(0, i);
            }
        }
        return line;
    }

    // Runs the next command. runFrame runs one frame and returns false when no more frames may run.
    public void RunNext(Func<bool> runFrame)
    {
        string line = m_lines[m_next++];
        string[] parts = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
        string arg = parts.Length > 1 ? parts[1] : "";
        switch (parts[0])
        {
            case "wait":
                Wait(arg, runFrame);
                break;
            case "until":
                Until(arg, parts.Length > 2 ? Seconds(parts[2]) : 60.0, runFrame);
                break;
            case "click":
                Click(arg);
                break;
            case "hold":
                Hold(arg, parts.Length > 2 ? Seconds(parts[2]) : 1.0, runFrame);
                break;
            case "type":
                Type(arg, parts.Length > 2 ? parts[2] : "");
                break;
            case "drag":
                Drag(arg, parts.Length > 2 ? parts[2] : "", runFrame);
                break;
            case "tap":
                Tap(arg, parts.Length > 2 ? parts[2] : "", runFrame);
                break;
            case "print":
                Console.Write(PrintScreen());
                break;
            default:
                Console.WriteLine("touch: unknown command '" + line + "'");
                break;
        }
    }

    private static double Seconds(string text)
    {
        double s;
        return double.TryParse(text.TrimEnd('s'), NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : 0.0;
    }

    private static void Wait(string arg, Func<bool> runFrame)
    {
        if (arg.EndsWith("s"))
        {
            DateTime end = DateTime.UtcNow.AddSeconds(Seconds(arg));
            while (DateTime.UtcNow < end && runFrame())
            {
            }
            return;
        }
        int frames;
        if (!int.TryParse(arg, out frames))
        {
            Console.WriteLine("touch: wait needs a number of frames or seconds ('wait 30', 'wait 2.5s'), not '" + arg + "'");
            return;
        }
        for (int i = 0; i < frames && runFrame(); i++)
        {
        }
    }

    private static void Until(string path, double seconds, Func<bool> runFrame)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (Find(path) == null)
        {
            if (DateTime.UtcNow >= end)
            {
                Console.WriteLine("touch: until " + path + ": not there after " + seconds.ToString(CultureInfo.InvariantCulture) + " s");
                return;
            }
            if (!runFrame())
            {
                return;
            }
        }
    }

    // Pointer down, up and click as the EventSystem's input module sends them over the object.
    private static void Click(string path)
    {
        GameObject go;
        PointerEventData data = Press(path, "click", out go);
        if (data != null)
        {
            Release(data, go);
        }
    }

    // Pointer down, frames for that many seconds, then pointer up and click (a touch held down).
    private static void Hold(string path, double seconds, Func<bool> runFrame)
    {
        GameObject go;
        PointerEventData data = Press(path, "hold", out go);
        if (data != null)
        {
            Wait(seconds.ToString(CultureInfo.InvariantCulture) + "s", runFrame);
            Release(data, go);
        }
    }

    // Pointer down on the object, then the finger moves by (dx, dy) screen pixels over ten frames with
    // begin drag, drag each frame and end drag at the end point, then pointer up (no click).
    private static void Drag(string path, string by, Func<bool> runFrame)
    {
        string[] d = by.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        float dx, dy;
        if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out dx) || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
        {
            Console.WriteLine("touch: drag needs a path and two numbers, the move in pixels ('drag Card 0 300')");
            return;
        }
        GameObject go;
        PointerEventData data = Press(path, "drag", out go);
        if (data == null)
        {
            return;
        }
        if (data.pointerDrag == null)
        {
            Console.WriteLine("touch: drag " + path + ": nothing there handles a drag");
            return;
        }
        Vector2 start = data.position;
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
        data.dragging = true;
        const int frames = 10;
        for (int i = 1; i <= frames && runFrame(); i++)
        {
            Vector2 next = start + new Vector2(dx, dy) * i / frames;
            data.delta = next - data.position;
            data.position = next;
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }
        ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
        data.dragging = false;
        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
    }

    private static PointerEventData Press(string path, string command, out GameObject go)
    {
        go = Found(path, command);
        if (go == null)
        {
            return null;
        }
        if (!ReceivesRaycasts(go))
        {
            Console.WriteLine("touch: " + command + " " + path + ": a CanvasGroup above it blocks raycasts, so the touch does not reach it");
            return null;
        }
        PointerEventData data = new PointerEventData(EventSystem.current);
        data.button = PointerEventData.InputButton.Left;
        data.position = ScreenPoint(go);
        data.pressPosition = data.position;
        data.pointerEnter = go;
        // The object under the pointer, as the input module's raycast reports it.
        data.pointerCurrentRaycast = new RaycastResult { gameObject = go, screenPosition = data.position };
        data.pointerPressRaycast = data.pointerCurrentRaycast;
        data.eligibleForClick = true;
        data.clickCount = 1;
        data.clickTime = Time.unscaledTime;
        GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        if (pressed == null)
        {
            pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
        }
        if (pressed == null)
        {
            Console.WriteLine("touch: " + command + " " + path + ": nothing there handles a pointer");
            return null;
        }
        data.pointerPress = pressed;
        data.rawPointerPress = go;
        // The drag handler under the pointer, as the input module keeps it from the press on.
        data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
        if (data.pointerDrag != null)
        {
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
        }
        return data;
    }

    // Pointer up on the pressed object, then a click when the object under the pointer clicks there too.
    private static void Release(PointerEventData data, GameObject go)
    {
        GameObject clicked = go != null ? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) : null;
        ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
        if (clicked != null && data.pointerPress == clicked)
        {
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
        }
    }

    // Raycasts stop at a CanvasGroup with blocksRaycasts off, unless a group below ignores its parents.
    private static bool ReceivesRaycasts(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled)
            {
                if (!group.blocksRaycasts)
                {
                    return false;
                }
                if (group.ignoreParentGroups)
                {
                    return true;
                }
            }
        }
        return true;
    }

    private static Vector2 ScreenPoint(GameObject go)
    {
        Canvas canvas = go.GetComponentInParent<Canvas>();
        return RectTransformUtility.WorldToScreenPoint(canvas != null ? canvas.worldCamera : null, go.transform.position);
    }

    private static void Type(string path, string text)
    {
        GameObject go = Found(path, "type");
        if (go == null)
        {
            return;
        }
        InputField field = go.GetComponent<InputField>();
        if (field == null)
        {
            Console.WriteLine("touch: type " + path + ": the object has no InputField");
            return;
        }
        field.text = text;
        field.onEndEdit.Invoke(field.text);
    }

    // The finger goes down in the next frame and up in the one after it; both frames run here.
    private static void Tap(string x, string y, Func<bool> runFrame)
    {
        float px, py;
        if (!float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out px) || !float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out py))
        {
            Console.WriteLine("touch: tap needs two numbers, a screen point ('tap 640 360')");
            return;
        }
        Input.QueueTap(new Vector2(px, py));
        Wait("2", runFrame);
    }

    private static GameObject Found(string path, string command)
    {
        GameObject go = Find(path);
        if (go == null)
        {
            Console.WriteLine("touch: " + command + " " + path + ": no active object has that path");
        }
        return go;
    }

    // The first active object, in hierarchy order, whose full path is path or ends with "/" + path.
    public static GameObject Find(string path)
    {
        path = path.Trim('/');
        foreach (Transform root in Roots())
        {
            GameObject found = Find(root, root.name, path);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    private static GameObject Find(Transform t, string full, string path)
    {
        if (full == path || full.EndsWith("/" + path, StringComparison.Ordinal))
        {
            return t.gameObject;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                GameObject found = Find(child, full + "/" + child.name, path);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    private static List<Transform> Roots()
    {
        List<Transform> roots = new List<Transform>();
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
        {
            if (t.parent == null)
            {
                roots.Add(t);
            }
        }
        return roots;
    }

    // The scene, then each active object under a canvas that shows something: its path, its text,
    // its image's sprite and a toggle's state.
    public static string PrintScreen()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("=== screen: scene ").Append(SceneManager.GetActiveScene().name).Append(", frame ").Append(Time.frameCount).Append('\n');
        foreach (Transform root in Roots())
        {
            Print(root, root.name, false, sb);
        }
        sb.Append("=== end of screen\n");
        return sb.ToString();
    }

    private static void Print(Transform t, string path, bool underCanvas, StringBuilder sb)
    {
        underCanvas = underCanvas || t.GetComponent<Canvas>() != null;
        if (underCanvas)
        {
            string shown = Shown(t.gameObject);
            if (shown.Length > 0)
            {
                sb.Append(path).Append(shown).Append('\n');
            }
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                Print(child, path + "/" + child.name, underCanvas, sb);
            }
        }
    }

    private static string Shown(GameObject go)
    {
        StringBuilder sb = new StringBuilder();
        Text text = go.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            sb.Append(" | text \"").Append(text.text.Replace("\n", "\\n")).Append('"');
        }
        Image image = go.GetComponent<Image>();
        if (image != null && image.enabled)
        {
            sb.Append(" | image ").Append(image.sprite != null ? image.sprite.name : "(no sprite)");
        }
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle != null)
        {
            sb.Append(" | toggle ").Append(toggle.isOn ? "on" : "off");
        }
        return sb.ToString();
    }
}
