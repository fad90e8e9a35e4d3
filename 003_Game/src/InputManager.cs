using Manager;

/// <summary>
/// Touch input for the building view, the camera and battle: controllers subscribe to the gesture
/// events and read IsTouchOnUI. This build reads no touch device, so no gesture event is raised
/// and IsTouchOnUI stays false; subscriptions and the touch effect are kept as usual.
/// </summary>
public class InputManager : Singleton<InputManager>, IManager
{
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

    /// <summary>
    /// True while the current touch began over a UI element; there is never a touch here.
    /// </summary>
    public bool IsTouchOnUI
    {
        get { return isTouchOnUI; }
    }

    public void Init()
    {
        isTouchOnUI = false;
    }

    /// <summary>
    /// Would read the touch device and raise the gesture events; there is no device to read.
    /// </summary>
    public void Update()
    {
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
