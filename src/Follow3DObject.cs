/*
 * Keeps a UI element's anchored position over a 3D transform on screen. SetTarget picks the
 * transform and sets whether the point is clamped inside the viewport and whether it is eased or
 * snapped. Update then projects the target plus offset through the main camera and UIManager into
 * anchored coordinates. In snap mode the position is written once and the target is cleared, and
 * any callback set through SetNoLerpCallBack gets that position once. While no target is set, a
 * child named "BubbleResource" is hidden.
 */
using UnityEngine;
using Game.UI;

public class Follow3DObject : MonoBehaviour
{
    private Transform target;

    private RectTransform rectTransform;

    public Vector3 offset = new Vector3(0, 1, 0);

    private bool limitViewPort;

    private bool lerpVector = true; //特殊情况下才使用非lerp的位置

    /// <summary>
    /// Reuses a component already on the object, so repeated calls do not add more copies.
    /// </summary>
    public static Follow3DObject Get(GameObject go)
    {
        Follow3DObject follow = go.GetComponent<Follow3DObject>();
        if (follow == null)
        {
            follow = go.AddComponent<Follow3DObject>();
        }

        return follow;
    }

    void LimitTipsForViewPort()
    {
        Vector3 viewPostion = CameraController.Instance.MainCamera.WorldToViewportPoint(target.position);
    }

    void Start()
    {
        if (rectTransform == null)
        {
            rectTransform = this.transform as RectTransform;
        }
    }

    public void SetTarget(Transform t, bool limitView = false, bool lerp = true)
    {
        target = t;
        limitViewPort = limitView;
        lerpVector = lerp;
    }

    System.Action<Vector2> noLerpCallBack;

    /// <summary>
    /// Stores the action only if snap mode is already set, so SetTarget with lerp false must be
    /// called first.
    /// </summary>
    public void SetNoLerpCallBack(System.Action<Vector2> action)
    {
        if (!lerpVector) //非lerpVector设置回调
        {
            noLerpCallBack = action;
        }
    }

    void Update()
    {
        if (target != null)
        {
            Vector3 viweFollowPosition = target.position + offset;

            //这一段代码是为了把3D物体的位置限制在某个范围
            Vector3 viewportPoint = CameraController.Instance.MainCamera.WorldToViewportPoint(viweFollowPosition);

            // Clamps each axis to the inner 0.1 to 0.9 band and keeps depth z. For example, a
            // viewport x of 0.95 becomes 0.9 before it is turned back into a world point.
            if (limitViewPort)
            {
                //限制viewport
                if (viewportPoint.x > 0.9f)
                {
                    viewportPoint.x = 0.9f;
                }
                else if (viewportPoint.x < 0.1f)
                {
                    viewportPoint.x = 0.1f;
                }

                if (viewportPoint.y > 0.9f)
                {
                    viewportPoint.y = 0.9f;
                }
                else if (viewportPoint.y < 0.1f)
                {
                    viewportPoint.y = 0.1f;
                }

                viweFollowPosition = CameraController.Instance.MainCamera.ViewportToWorldPoint(viewportPoint);
            }

            var position = UIManager.Instance.WorldToRectPosition(viweFollowPosition);
            Vector3 v = position;
            // The x coordinate is divided by the device width value from CommonFunction before it
            // is used as an anchored position.
            v.x = v.x / CommonFunction.GetDeviceWidthPercent();

            Vector2 vector = Vector2.zero;
            if (lerpVector)
            {
                // Each frame moves a fraction deltaTime*20 of the remaining gap, which is about a
                // third at 60 fps.
                vector = Vector2.Lerp(rectTransform.anchoredPosition, v, Time.deltaTime * 20);
            }
            else
            {
                vector = v;
                // Clearing the target makes the snap happen once, so the next frame takes the else
                // branch.
                target = null;
            }

            rectTransform.anchoredPosition = vector;
        }
        else
        {
            var res = transform.Find("BubbleResource");
            if (res != null)
            {
                res.gameObject.SetActive(false);
            }
        }

        if (noLerpCallBack != null)
        {
            noLerpCallBack(rectTransform.anchoredPosition);
        }

        // The callback is cleared every frame, so it fires at most once.
        noLerpCallBack = null;
    }
}
