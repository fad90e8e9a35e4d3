/*
 * On Awake, fits a RectTransform's anchors to the device safe area by dividing the pixel rectangle
 * by the screen size. For example, a safe area starting at x = 88 on a 2436-pixel-wide screen
 * gives anchorMin.x of about 0.036.
 */
using UnityEngine;

public class SafeAreaPanel : MonoBehaviour
{
    private RectTransform target;

    private void Awake()
    {
        target = GetComponent<RectTransform>();
        ApplySafeArea();
    }

    private void ApplySafeArea()
    {
        Rect safeArea = SafeAreaUtils.Get();

        Vector2 anchorMin = safeArea.position;
        Vector2 anchorMax = safeArea.position + safeArea.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        target.anchorMin = anchorMin;
        target.anchorMax = anchorMax;
    }
}
