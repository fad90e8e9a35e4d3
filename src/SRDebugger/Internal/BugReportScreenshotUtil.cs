using System.Collections;
using UnityEngine;

namespace SRDebugger.Internal
{
    public class BugReportScreenshotUtil
    {
        // Static is faster and uses less memory
        public static byte[] ScreenshotData;

        #region Public API

        /// <summary>
        /// Captures the screen and stores it as PNG data in <see cref="ScreenshotData"/>.
        /// </summary>
        public static IEnumerator ScreenshotCaptureCo()
        {
            // An earlier capture is replaced, and only a warning is logged.
            if (ScreenshotData != null)
            {
                Debug.LogWarning("[SRDebugger] Warning, overriding existing screenshot data.");
            }

            // ReadPixels needs the frame fully rendered, so capture waits for end of frame.
            yield return new WaitForEndOfFrame();

            // RGB24 drops alpha, and the texture matches the screen size at capture time.
            var tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tex.Apply();
            ScreenshotData = tex.EncodeToPNG();

            // Only the PNG bytes are kept, so the texture is destroyed.
            Object.Destroy(tex);
        }

        #endregion
    }
}
