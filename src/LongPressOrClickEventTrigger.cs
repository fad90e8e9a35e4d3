/*
 * Gives a UI element press feedback and an optional long-press event. Start records the original
 * scale and, when isColor is set, the Image color of the game transform. Pressing applies toScale
 * and toColor and stamps the time. Update fires onLongPress once when the press lasts longer than
 * durationThreshold and puts the original look back, and releasing restores it too. Leaving the
 * element only stops the timing, so the pressed look stays until pointer-up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Sprites;


/// <summary>
/// Script used to check for a Long Press event on UGUI elements.
/// </summary>
public class LongPressOrClickEventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public Transform game;

    public bool isScale;
    public bool isColor;
    public bool isLongPress;
    [Tooltip("How long must pointer be down on this object to trigger a long press")]
    public float durationThreshold = 1.0f;

    public UnityEvent onLongPress = new UnityEvent();

    public Vector3 toScale = Vector3.one;
    public Color toColor = Color.white;
    Vector3 fromScale = Vector3.one;
    Color fromColor = Color.white;
    private bool isPointerDown = false;
    private bool longPressTriggered = false;
    private float timePressStarted;
    /// <summary>
    /// Fetched in Start only when isColor is set; otherwise it stays null and the null checks skip
    /// every tint.
    /// </summary>
    Image image;
    void Start()
    {
        if (isColor)
        {
            image = game.GetComponent<Image>();
            if (image)
            {
                fromColor = image.color;
            }
        }
        if (isScale)
        {
            fromScale = game.localScale;
        }
    }
    void Update()
    {
        if (isPointerDown && !longPressTriggered)
        {
            // The comparison is strict: with the default 1.0 threshold the event fires on the
            // first frame after more than one second of holding. longPressTriggered keeps it to
            // once per press until the next pointer-down clears it.
            if (isLongPress && Time.time - timePressStarted > durationThreshold)
            {
                longPressTriggered = true;
                if (isScale)
                {
                    game.localScale = fromScale;
                }
                if (isColor)
                {
                    if (image)
                    {
                        image.color = fromColor;
                    }
                }
                onLongPress.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        timePressStarted = Time.time;
        isPointerDown = true;
        longPressTriggered = false;
        if (isScale)
        {
            game.localScale = toScale;
        }
        if (isColor)
        {
            if (image)
            {
                image.color = toColor;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        if (isScale)
        {
            game.localScale = fromScale;
        }
        if (isColor)
        {
            if (image)
            {
                image.color = fromColor;
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isPointerDown = false;
    }
}
