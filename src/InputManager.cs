using Manager;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch input for the building view, the camera and battle: controllers subscribe to the gesture
/// events and read IsTouchOnUI. Each frame Update reads the first touch Input reports and raises
/// the events as the touch-gesture library did: touchStart when it begins; swipeStart once it has
/// moved more than SwipeThreshold pixels from there, then swipe on each move and swipeEnd when it
/// is lifted; a touch lifted without such a move within LongTapTime seconds is a simple tap; touchUp
/// comes last. Pinches need two fingers, which no device here reports.
/// </summary>
public class InputManager : Singleton<InputManager>, IManager
{
    private const float SwipeThreshold = 10f;
    private const float LongTapTime = 1f;

    public event TouchDelegate touchStartEvent;
    public event TouchDelegate touchUpEvent;
    public event TouchDelegate simpleTapEvent;
    public event TouchDelegate swipeStartEvent;
    public event TouchDelegate swipeEvent;
    public event TouchDelegate swipeEndEvent;
    public event TouchDelegate pinchInEvent;
    public event TouchDelegate pinchOutEvent;

    private TouchEffect touchEffect;
    private bool isTouchOnUI;
    private bool touching;
    private bool swiping;
    private Vector2 startPosition;
    private float startTime;
    private GameObject driver;

    /// <summary>
    /// True while the current touch began over a UI element (as the EventSystem's input module saw
    /// it when the touch began).
    /// </summary>
    public bool IsTouchOnUI
    {
        get { return isTouchOnUI; }
    }

    /// <summary>
    /// Makes the object whose Update drives this manager every frame, kept across scenes.
    /// </summary>
    public void Init()
    {
        isTouchOnUI = false;
        if (driver == null)
        {
            driver = new GameObject("InputManager");
            Object.DontDestroyOnLoad(driver);
            driver.AddComponent<InputDriver>();
        }
    }

    /// <summary>
    /// Reads this frame's touch and raises the gesture events.
    /// </summary>
    public void Update()
    {
        if (Input.touchCount == 0)
        {
            return;
        }
        Touch touch = Input.GetTouch(0);
        Gesture gesture = new Gesture();
        gesture.position = touch.position;
        gesture.deltaPosition = touch.deltaPosition;
        if (touch.phase == TouchPhase.Began)
        {
            touching = true;
            swiping = false;
            startPosition = touch.position;
            startTime = Time.unscaledTime;
            isTouchOnUI = EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId);
            Raise(touchStartEvent, gesture);
        }
        else if (!touching)
        {
            return;
        }
        else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
        {
            if (!swiping && (touch.position - startPosition).magnitude > SwipeThreshold)
            {
                swiping = true;
                Raise(swipeStartEvent, gesture);
            }
            if (swiping && touch.deltaPosition != Vector2.zero)
            {
                Raise(swipeEvent, gesture);
            }
        }
        else
        {
            touching = false;
            if (swiping)
            {
                Raise(swipeEndEvent, gesture);
            }
            else if (touch.phase == TouchPhase.Ended && Time.unscaledTime - startTime < LongTapTime)
            {
                Raise(simpleTapEvent, gesture);
            }
            Raise(touchUpEvent, gesture);
            swiping = false;
            isTouchOnUI = false;
        }
    }

    private static void Raise(TouchDelegate handlers, Gesture gesture)
    {
        if (handlers != null)
        {
            handlers(gesture);
        }
    }

    public void Destroy()
    {
        UnRegisterTouchEvent();
        touchEffect = null;
        touchStartEvent = null;
        touchUpEvent = null;
        simpleTapEvent = null;
        swipeStartEvent = null;
        swipeEvent = null;
        swipeEndEvent = null;
        pinchInEvent = null;
        pinchOutEvent = null;
    }

    /// <summary>
    /// Shows the touch effect on touches. A new effect is made each time, because it holds the
    /// current scene's "Canvas"; the previous one is unsubscribed first.
    /// </summary>
    public void RegisterTouchEvent()
    {
        if (touchEffect != null)
        {
            touchEffect.UnRegisterTouchEvent();
        }
        touchEffect = new TouchEffect();
    }

    public void UnRegisterTouchEvent()
    {
        if (touchEffect != null)
        {
            touchEffect.UnRegisterTouchEvent();
        }
    }

    public void ClearTouchEffect()
    {
        if (touchEffect != null)
        {
            touchEffect.Clear();
        }
    }

    public void HideCurrentTouchEffect()
    {
        if (touchEffect != null)
        {
            touchEffect.HideCurrentTouchEffect();
        }
    }
}

/// <summary>
/// Runs InputManager.Update once a frame (the touch-gesture library had its own behaviour for it).
/// </summary>
public class InputDriver : MonoBehaviour
{
    private void Update()
    {
        InputManager.Instance.Update();
    }
}
