/*
 * On start, moves this object's anchored x to the offset from CommonFunction.GetScreenMaskVec,
 * keeping its y and z.
 */
using UnityEngine;

public class ScreenMask : UnityEngine.MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	    var rectTransform = GetComponent<RectTransform>();
    	var moveVec = CommonFunction.GetScreenMaskVec();
        var defPos = rectTransform.anchoredPosition3D;
        // A pivot on the left edge flips the offset's sign, so a left-pivoted mask moves the
        // opposite way.
        if (rectTransform.pivot.x == 0)
        {
            moveVec *= -1f;
        }
        rectTransform.anchoredPosition3D = new Vector3(moveVec, defPos.y, defPos.z);
    }
}
