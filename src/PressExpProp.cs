/*
 * Repeats an event while the element is held. Pointer-down invokes it at once, scales the
 * transform to toScale and starts timing, and Update invokes it again whenever more than interval
 * seconds have passed. Releasing or leaving restores scale one and stops the repeats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 长按连续出现经验道具
/// </summary>
public class PressExpProp : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
    public UnityEvent m_OnLongpress = new UnityEvent();

	private bool isPointDown = false;
    private float lastInvokeTime = 0.0f;

    public float interval = 0.1f;
    public Vector3 toScale = Vector3.one;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Checked once per frame, so the default 0.1 gives at most about ten calls per second, and
        // fewer at low frame rates.
        if (isPointDown && Time.time - lastInvokeTime > interval)
        {
            m_OnLongpress.Invoke();
            lastInvokeTime = Time.time;
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        m_OnLongpress.Invoke();
        isPointDown = true;
        transform.localScale = toScale;
        lastInvokeTime = Time.time;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isPointDown = false;
        transform.localScale = Vector3.one;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointDown = false;
        transform.localScale = Vector3.one;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        isPointDown = false;
    }
}
