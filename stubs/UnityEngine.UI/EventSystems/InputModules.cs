// Stand-in for Unity's UI package (com.unity.ugui): input modules (BaseInputModule, PointerInputModule, StandaloneInputModule).
// StandaloneInputModule reads the touches Input reports (the host's taps) as Unity's does: each touch raycasts through
// the EventSystem; a press sends pointer down (bubbling up to the first handler), a release pointer up and, on the
// same handler, pointer click, a move past the drag threshold begin drag / drag / end drag; enter and exit follow.
// The mouse (none attached) and navigation keys are not read.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        protected List<RaycastResult> m_RaycastResultCache = new List<RaycastResult>();

        private EventSystem m_EventSystem;

        protected EventSystem eventSystem
        {
            get { return m_EventSystem; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_EventSystem = GetComponent<EventSystem>();
            if (m_EventSystem != null)
            {
                m_EventSystem.UpdateModules();
            }
        }

        protected override void OnDisable()
        {
            if (m_EventSystem != null)
            {
                m_EventSystem.UpdateModules();
            }
            base.OnDisable();
        }

        public abstract void Process();

        protected static RaycastResult FindFirstRaycast(List<RaycastResult> candidates)
        {
            for (int i = 0; i < candidates.Count; i++)
            {
                if (candidates[i].gameObject != null)
                {
                    return candidates[i];
                }
            }
            return new RaycastResult();
        }

        public virtual bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        public virtual bool ShouldActivateModule()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        public virtual void DeactivateModule()
        {
        }

        public virtual void ActivateModule()
        {
        }

        public virtual void UpdateModule()
        {
        }

        public virtual bool IsModuleSupported()
        {
            return true;
        }
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;
        public const int kFakeTouchesId = -4;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        protected bool GetPointerData(int id, out PointerEventData data, bool create)
        {
            if (!m_PointerData.TryGetValue(id, out data) && create)
            {
                data = new PointerEventData(eventSystem);
                data.pointerId = id;
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        protected void RemovePointerData(PointerEventData data)
        {
            m_PointerData.Remove(data.pointerId);
        }

        public override bool IsPointerOverGameObject(int pointerId)
        {
            PointerEventData data;
            return m_PointerData.TryGetValue(pointerId, out data) && data.pointerEnter != null;
        }

        // The pointer data of a touch, moved to its position, with what the raycasters hit there.
        protected PointerEventData GetTouchPointerEventData(Touch input, out bool pressed, out bool released)
        {
            PointerEventData data;
            bool created = GetPointerData(input.fingerId, out data, true);
            data.Reset();
            pressed = created || input.phase == TouchPhase.Began;
            released = input.phase == TouchPhase.Canceled || input.phase == TouchPhase.Ended;
            if (created)
            {
                data.position = input.position;
            }
            data.delta = pressed ? Vector2.zero : input.position - data.position;
            data.position = input.position;
            data.button = PointerEventData.InputButton.Left;
            eventSystem.RaycastAll(data, m_RaycastResultCache);
            data.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();
            return data;
        }

        // Exit to the objects the pointer left, enter to those it is now over (each up its hierarchy).
        protected void HandlePointerExitAndEnter(PointerEventData data, GameObject newEnterTarget)
        {
            // Unity's version walks up from each target to the common ancestor of the old and new
            // objects, sends exit or enter with Execute to every object on the way, and keeps
            // data.hovered. This stub uses ExecuteHierarchy instead, so only the first handler
            // above each target gets the event, a shared parent can get exit and then enter again,
            // and hovered is never updated.
            if (data.pointerEnter == newEnterTarget)
            {
                return;
            }
            ExecuteEvents.ExecuteHierarchy(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            data.pointerEnter = newEnterTarget;
            ExecuteEvents.ExecuteHierarchy(newEnterTarget, data, ExecuteEvents.pointerEnterHandler);
        }

        // Begins a drag once the pointer has moved past the threshold, then drags (a drag cancels the press).
        protected void ProcessDrag(PointerEventData data)
        {
            // Unity's ProcessDrag also returns early while Cursor.lockState is
            // CursorLockMode.Locked; this stub has no such check, so a drag proceeds whatever the
            // cursor lock.
            if (!data.IsPointerMoving() || data.pointerDrag == null)
            {
                return;
            }
            float threshold = eventSystem.pixelDragThreshold;
            if (!data.dragging && (!data.useDragThreshold || (data.pressPosition - data.position).sqrMagnitude >= threshold * threshold))
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.dragging)
            {
                if (data.pointerPress != data.pointerDrag)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                }
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField]
        private string m_HorizontalAxis = "Horizontal";

        [SerializeField]
        private string m_VerticalAxis = "Vertical";

        [SerializeField]
        private string m_SubmitButton = "Submit";

        [SerializeField]
        private string m_CancelButton = "Cancel";

        [SerializeField]
        private float m_InputActionsPerSecond = 10f;

        [SerializeField]
        private float m_RepeatDelay = 0.5f;

        protected StandaloneInputModule()
        {
        }

        public string horizontalAxis
        {
            get { return m_HorizontalAxis; }
            set { m_HorizontalAxis = value; }
        }

        public string verticalAxis
        {
            get { return m_VerticalAxis; }
            set { m_VerticalAxis = value; }
        }

        public string submitButton
        {
            get { return m_SubmitButton; }
            set { m_SubmitButton = value; }
        }

        public string cancelButton
        {
            get { return m_CancelButton; }
            set { m_CancelButton = value; }
        }

        public float inputActionsPerSecond
        {
            get { return m_InputActionsPerSecond; }
            set { m_InputActionsPerSecond = value; }
        }

        public float repeatDelay
        {
            get { return m_RepeatDelay; }
            set { m_RepeatDelay = value; }
        }

        public override void Process()
        {
            // Unity's Process first sends updateSelected to the currently selected object and
            // skips touches whose type is Indirect. This stub does neither and handles every touch
            // Input reports.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                bool pressed, released;
                PointerEventData data = GetTouchPointerEventData(touch, out pressed, out released);
                ProcessTouchPress(data, pressed, released);
                if (released)
                {
                    RemovePointerData(data);
                }
                else
                {
                    HandlePointerExitAndEnter(data, data.pointerCurrentRaycast.gameObject);
                    ProcessDrag(data);
                }
            }
        }

        // Unity's press and release of one touch.
        protected void ProcessTouchPress(PointerEventData data, bool pressed, bool released)
        {
            GameObject currentOverGo = data.pointerCurrentRaycast.gameObject;
            if (pressed)
            {
                data.eligibleForClick = true;
                data.delta = Vector2.zero;
                data.dragging = false;
                data.useDragThreshold = true;
                data.pressPosition = data.position;
                data.pointerPressRaycast = data.pointerCurrentRaycast;
                if (eventSystem.currentSelectedGameObject != null && ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo) != eventSystem.currentSelectedGameObject)
                {
                    eventSystem.SetSelectedGameObject(null, data);
                }
                HandlePointerExitAndEnter(data, currentOverGo);
                GameObject newPressed = ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.pointerDownHandler);
                if (newPressed == null)
                {
                    newPressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                }
                float time = Time.unscaledTime;
                data.clickCount = newPressed == data.lastPress && time - data.clickTime < 0.3f ? data.clickCount + 1 : 1;
                data.clickTime = time;
                data.pointerPress = newPressed;
                data.rawPointerPress = currentOverGo;
                data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(currentOverGo);
                if (data.pointerDrag != null)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
                }
            }
            if (released)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                GameObject pointerUpHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(currentOverGo);
                if (data.pointerPress != null && data.pointerPress == pointerUpHandler && data.eligibleForClick)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }
                else if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(currentOverGo, data, ExecuteEvents.dropHandler);
                }
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                }
                data.dragging = false;
                data.pointerDrag = null;
                HandlePointerExitAndEnter(data, null);
            }
        }
    }
}
