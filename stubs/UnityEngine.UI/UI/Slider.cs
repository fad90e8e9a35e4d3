// Stand-in for Unity's UI package (com.unity.ugui): Slider, a value kept within min/max (rounded with wholeNumbers) that fires onValueChanged when it changes;
// a drag moves it with the finger along the handle's slide area (or the fill's).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, ICanvasElement
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3,
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform m_FillRect;

        [SerializeField]
        private RectTransform m_HandleRect;

        [SerializeField]
        private Direction m_Direction = Direction.LeftToRight;

        [SerializeField]
        private float m_MinValue = 0;

        [SerializeField]
        private float m_MaxValue = 1;

        [SerializeField]
        private bool m_WholeNumbers = false;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        // Where along the rect the finger holds the handle, from the value's place (set on pointer down).
        private Vector2 m_Offset = Vector2.zero;

        protected Slider()
        {
        }

        public RectTransform fillRect
        {
            get { return m_FillRect; }
            set
            {
                if (m_FillRect == value)
                {
                    return;
                }
                m_FillRect = value;
                UpdateVisuals();
            }
        }

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set
            {
                if (m_HandleRect == value)
                {
                    return;
                }
                m_HandleRect = value;
                UpdateVisuals();
            }
        }

        public Direction direction
        {
            get { return m_Direction; }
            set
            {
                if (m_Direction == value)
                {
                    return;
                }
                m_Direction = value;
                UpdateVisuals();
            }
        }

        // Changing a bound clamps the current value again (firing onValueChanged if it moves).
        public float minValue
        {
            get { return m_MinValue; }
            set
            {
                if (m_MinValue == value)
                {
                    return;
                }
                m_MinValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                if (m_MaxValue == value)
                {
                    return;
                }
                m_MaxValue = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public bool wholeNumbers
        {
            get { return m_WholeNumbers; }
            set
            {
                if (m_WholeNumbers == value)
                {
                    return;
                }
                m_WholeNumbers = value;
                Set(m_Value);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return wholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        // The value as a fraction between minValue and maxValue (0 when they are equal).
        public float normalizedValue
        {
            get
            {
                if (Mathf.Approximately(minValue, maxValue))
                {
                    return 0;
                }
                return Mathf.InverseLerp(minValue, maxValue, value);
            }
            set { this.value = Mathf.Lerp(minValue, maxValue, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        public virtual void LayoutComplete()
        {
        }

        public virtual void GraphicUpdateComplete()
        {
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        private float ClampValue(float input)
        {
            float newValue = Mathf.Clamp(input, minValue, maxValue);
            if (wholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            return newValue;
        }

        protected virtual void Set(float input, bool sendCallback = true)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        private int axis
        {
            get { return (m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft) ? 0 : 1; }
        }

        private bool reverseValue
        {
            get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; }
        }

        // A filled Image on the fill rect gets the fraction as fillAmount; otherwise the fill and handle anchors move.
        private void UpdateVisuals()
        {
            float v = normalizedValue;
            if (m_FillRect != null)
            {
                Image fillImage = m_FillRect.GetComponent<Image>();
                if (fillImage != null && fillImage.type == Image.Type.Filled)
                {
                    fillImage.fillAmount = v;
                }
                else
                {
                    Vector2 anchorMin = m_FillRect.anchorMin;
                    Vector2 anchorMax = m_FillRect.anchorMax;
                    if (reverseValue)
                    {
                        anchorMin = SetAxis(anchorMin, axis, 1 - v);
                        anchorMax = SetAxis(anchorMax, axis, 1);
                    }
                    else
                    {
                        anchorMin = SetAxis(anchorMin, axis, 0);
                        anchorMax = SetAxis(anchorMax, axis, v);
                    }
                    m_FillRect.anchorMin = anchorMin;
                    m_FillRect.anchorMax = anchorMax;
                }
            }
            if (m_HandleRect != null)
            {
                float p = reverseValue ? 1 - v : v;
                m_HandleRect.anchorMin = SetAxis(m_HandleRect.anchorMin, axis, p);
                m_HandleRect.anchorMax = SetAxis(m_HandleRect.anchorMax, axis, p);
            }
        }

        private static Vector2 SetAxis(Vector2 v, int axis, float value)
        {
            if (axis == 0)
            {
                v.x = value;
            }
            else
            {
                v.y = value;
            }
            return v;
        }

        private bool MayDrag(PointerEventData eventData)
        {
            return IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            base.OnPointerDown(eventData);
            // Unity keeps where on the handle the finger came down and moves the value with the finger from
            // there (a press beside the handle first jumps the value to it). The stand-ins' screen points and
            // canvas rects don't line up (no canvas is laid out in front of its camera), so every press takes
            // the handle where the value stands: only the finger's moves count, as on Unity's handle.
            m_Offset = Vector2.zero;
            RectTransform clickRect = ClickRect;
            Vector2 localCursor;
            if (clickRect != null && RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.pointerPressRaycast.screenPosition, eventData.pressEventCamera, out localCursor))
            {
                float v = reverseValue ? 1f - normalizedValue : normalizedValue;
                m_Offset = localCursor - clickRect.rect.position - clickRect.rect.size * v;
            }
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!MayDrag(eventData))
            {
                return;
            }
            UpdateDrag(eventData, eventData.pressEventCamera);
        }

        // The rect the finger moves over, as Unity takes it: the handle's parent, else the fill's.
        private RectTransform ClickRect
        {
            get
            {
                Transform container = m_HandleRect != null ? m_HandleRect.parent : m_FillRect != null ? m_FillRect.parent : null;
                return container as RectTransform;
            }
        }

        // The finger's place along the click rect, less the offset it holds the handle by, is the new value
        // (minValue to maxValue over the rect; Set keeps wholeNumbers and fires onValueChanged).
        private void UpdateDrag(PointerEventData eventData, Camera cam)
        {
            RectTransform clickRect = ClickRect;
            if (clickRect == null || clickRect.rect.size[axis] <= 0)
            {
                return;
            }
            Vector2 localCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(clickRect, eventData.position, cam, out localCursor))
            {
                return;
            }
            localCursor -= clickRect.rect.position;
            float val = Mathf.Clamp01((localCursor - m_Offset)[axis] / clickRect.rect.size[axis]);
            normalizedValue = reverseValue ? 1f - val : val;
        }

        public override void OnMove(AxisEventData eventData)
        {
            if (!IsActive() || !IsInteractable())
            {
                base.OnMove(eventData);
                return;
            }
            float step = wholeNumbers ? 1f : (maxValue - minValue) * 0.1f;
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                case MoveDirection.Down:
                    Set(reverseValue ? value + step : value - step);
                    break;
                case MoveDirection.Right:
                case MoveDirection.Up:
                    Set(reverseValue ? value - step : value + step);
                    break;
            }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            eventData.useDragThreshold = false;
        }

        public void SetDirection(Direction direction, bool includeRectLayouts)
        {
            this.direction = direction;
        }
    }
}
