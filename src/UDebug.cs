using UnityEngine;

/// <summary>
/// The game's debug log: forwards to UnityEngine.Debug. IsEditor is set at start-up from
/// Application.isEditor; debug lines are drawn only in the editor.
/// </summary>
public static class UDebug
{
    public static bool IsEditor;

    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void Log(object message, Object context)
    {
        Debug.Log(message, context);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogWarning(object message, Object context)
    {
        Debug.LogWarning(message, context);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    public static void LogError(object message, Object context)
    {
        Debug.LogError(message, context);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
        if (IsEditor)
        {
            Debug.DrawLine(start, end, color);
        }
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
    {
        if (IsEditor)
        {
            Debug.DrawLine(start, end, color, duration);
        }
    }
}
