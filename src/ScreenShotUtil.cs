using System;
using System.Collections;
using System.IO;
using Manager;
using UnityEngine;

/// <summary>
/// Screen captures for sharing and for screen backgrounds. The capture waits for the end of the
/// frame, when the screen is fully drawn, and the callback then runs with the texture, so the
/// caller can hide parts of the UI before calling and show them again in the callback.
/// </summary>
public static class ScreenShotUtil
{
    /// <summary>
    /// File the shared capture is written to, under the persistent data folder.
    /// </summary>
    public const string ShareFileName = "screenshot.png";

    /// <summary>
    /// Captures the screen, writes it as PNG for sharing and gives the file path and the texture.
    /// If the file cannot be written, the path is empty.
    /// </summary>
    public static void TakeScreenShot(Action<string, Texture2D> callback)
    {
        CoroutineManager.Instance.StartCoroutine(Capture(tex =>
        {
            string path = Path.Combine(Application.persistentDataPath, ShareFileName);
            try
            {
                File.WriteAllBytes(path, tex.EncodeToPNG());
            }
            catch (Exception e)
            {
                UDebug.LogError("screenshot not saved: " + e.Message);
                path = string.Empty;
            }
            if (callback != null)
            {
                callback(path, tex);
            }
        }));
    }

    /// <summary>
    /// Captures the screen into a texture only.
    /// </summary>
    public static void CaptureScreenShot(Action<Texture2D> callback)
    {
        CoroutineManager.Instance.StartCoroutine(Capture(callback));
    }

    private static IEnumerator Capture(Action<Texture2D> done)
    {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        tex.Apply();
        if (done != null)
        {
            done(tex);
        }
    }
}
