/*
 * Lets the pointer drag a model. Each drag event moves renwu against the pointer, kept inside a
 * rectangle, and turns target by pitch and yaw taken from the drag delta. The turn is limited to a
 * narrow band around zero on each axis. When the drag ends, DOTween rotates target back to
 * identity over half a second. The OnDrag(float) overload turns target around Y by a fixed speed
 * step, using only the sign of X.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpinwithMouse : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IEventSystemHandler
{
    public Transform target;
    public Transform renwu;
    public float speed = 0.5f;
    public float startPos = 318f;
    public float endPos = 440f;
    public float downPosY;
    public float leftAugle = 5f;
    public float rightAugle = 355f;
    public float upPosY = 180f;
    public float upAugle = 355f;
    public float downAugle = 5f;
    public float rotationSpeed = 1f;

    private bool IsDrag;

    private void Start()
    {
    }

    private void Update()
    {
    }


    public void OnDrag(float X)
    {
        // A negative X turns by +speed degrees and any other value by -speed, premultiplied so the
        // turn is applied in the parent's frame.
        if (X < 0)
        {
            target.localRotation = Quaternion.Euler(0f, this.speed, 0f) * target.localRotation;
        }
        else
        {
            target.localRotation = Quaternion.Euler(0f, -this.speed, 0f) * target.localRotation;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Subtracting the delta moves renwu opposite to the pointer; speed scales both axes.
        this.renwu.localPosition = new Vector3(this.renwu.localPosition.x - eventData.delta.x * speed, this.renwu.localPosition.y - eventData.delta.y * speed, this.renwu.localPosition.z);
        // Clamps x to [startPos, endPos] and y to [downPosY, upPosY], one bound at a time.
        if (this.renwu.localPosition.x < this.startPos)
        {
            this.renwu.localPosition = new Vector3(this.startPos, this.renwu.localPosition.y, this.renwu.localPosition.z);
        }
        if (this.renwu.localPosition.x > this.endPos)
        {
            this.renwu.localPosition = new Vector3(this.endPos, this.renwu.localPosition.y, this.renwu.localPosition.z);
        }
        if (this.renwu.localPosition.y < this.downPosY)
        {
            this.renwu.localPosition = new Vector3(this.renwu.localPosition.x, this.downPosY, this.renwu.localPosition.z);
        }
        if (this.renwu.localPosition.y > this.upPosY)
        {
            this.renwu.localPosition = new Vector3(this.renwu.localPosition.x, this.upPosY, this.renwu.localPosition.z);
        }
        // Vertical delta drives pitch and horizontal delta drives yaw, scaled by deltaTime and
        // rotationSpeed.
        target.localRotation = Quaternion.Euler(-eventData.delta.y*Time.deltaTime* rotationSpeed, -eventData.delta.x * Time.deltaTime * rotationSpeed, 0) * target.localRotation;
        // Euler angles read back in [0, 360), so a yaw between leftAugle and rightAugle (5 and 355
        // by default) lies outside the allowed band. It is snapped to the edge on the drag side.
        // Example: a leftward drag leaving yaw at 7 resets it to 5. Roll is also zeroed.
        if (eventData.delta.x < 0)
        {
            if (this.target.localEulerAngles.y > leftAugle)
            {
                if (this.target.localEulerAngles.y < rightAugle)
                {
                    target.localEulerAngles = new Vector3(target.localEulerAngles.x, leftAugle, 0);
                }
            }
        }
        else if (eventData.delta.x > 0)
        {
            if (this.target.localEulerAngles.y > leftAugle)
            {
                if (this.target.localEulerAngles.y < rightAugle)
                {
                    target.localEulerAngles = new Vector3(target.localEulerAngles.x, rightAugle, 0);
                }
            }
        }
        // The same band check applies to pitch: a downward delta snaps to downAugle and an upward
        // delta to upAugle.
        if (eventData.delta.y < 0)
        {
            if (this.target.localEulerAngles.x > downAugle)
            {
                if (this.target.localEulerAngles.x < upAugle)
                {
                    target.localEulerAngles = new Vector3(downAugle, target.localEulerAngles.y, 0);
                }
            }
        }
        else if (eventData.delta.y > 0)
        {
            if (this.target.localEulerAngles.x > downAugle)
            {
                if (this.target.localEulerAngles.x < upAugle)
                {
                    target.localEulerAngles = new Vector3(upAugle, target.localEulerAngles.y, 0);
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        target.DOLocalRotate(Vector3.zero, 0.5f);
        UDebug.Log("************OnEndDrag");
    }
}
