/*
 * Returns a rectangle covering the whole screen, from the origin to Screen.width by Screen.height,
 * with no inset.
 */
using UnityEngine;

public class SafeAreaUtils
{
    /// <summary>
    /// セーフエリアのRectを取得
    /// </summary>
    public static Rect Get()
    {
        float x = 0f;
        float y = 0f;
        float w = 0f;
        float h = 0f;

        // The zero starting values are replaced here, so the result is always the full screen.
        x = 0;
        y = 0 ;
        w = Screen.width;
        h = Screen.height;

        return new Rect(x, y, w, h);
    }
}
