/*
 * Keeps a camera framing a target object. Each frame it measures the target's renderer bounds and
 * derives a distance at which that bounding sphere fits the narrower of the camera's two fields of
 * view. It then places the camera that far behind the bounds centre, along a pitch and yaw built
 * from _xDir and _yDir. With no target, the camera returns to a fixed default position and angle.
 * Smooth mode eases toward these goals by a per-frame fraction, and otherwise the camera snaps.
 * Focus sets a new target and direction and arms a flag, so Update raises onFocused once the
 * camera comes within 0.2 units of the goal.
 */
using System;
using UnityEngine;

public class CameraView : MonoBehaviour
{
    [SerializeField]
    public Vector3 _defaultPosition;

    [SerializeField]
    public Vector3 _defaultAngle;

    /// <summary>
    /// _xDir and _yDir are the pitch and yaw inputs that GetTargetPosition turns into XAngle and
    /// YAngle; Focus overwrites both.
    /// </summary>
    [SerializeField]
    public float _xDir;

    [SerializeField]
    private float _yDir;

    [SerializeField]
    public float _maxYDir = 90f;

    /// <summary>
    /// Viewing distance from the bounds centre; Update recomputes it from the target's size every
    /// frame and AdjustCamera clamps it to MinValue..MaxValue.
    /// </summary>
    private float _currentValue = 6f;

    [SerializeField]
    private bool _smooth;

    [SerializeField]
    private GameObject _target;

    [SerializeField]
    private float _minValue = 2f;

    [SerializeField]
    private float _maxValue = 15f;

    [SerializeField]
    private float _moveSpeed = 5f;

    [SerializeField]
    private float _rotateSpeed = 5f;

    private Camera _currentCamera;

    private Vector3 _targetPosition;

    private float _xAngle;

    private float _yAngle;

    /// <summary>
    /// Set by Focus and cleared in Update once the camera is within 0.2 units of TargetPosition, so
    /// onFocused fires once per Focus call.
    /// </summary>
    private bool _isFocusing;

    public GameObject Target
    {
        get
        {
            return this._target;
        }
        set
        {
            this._target = value;
            this.CurrentValue = this.GetMinDistance(base.gameObject);
            this.TargetPosition = this.GetTargetPosition(base.gameObject);
        }
    }

    public float XAngle
    {
        get
        {
            return this._xAngle;
        }
        set
        {
            this._xAngle = value;
        }
    }

    public float YAngle
    {
        get
        {
            return this._yAngle;
        }
        set
        {
            this._yAngle = value;
        }
    }

    public float MinValue
    {
        get
        {
            return this._minValue;
        }
        // Setting the minimum also resets the maximum to ten times it, e.g. 2 gives a range of 2
        // to 20; set MaxValue afterwards to override that.
        set
        {
            this._minValue = value;
            this._maxValue = value * 10f;
        }
    }

    public float MaxValue
    {
        get
        {
            return this._maxValue;
        }
        set
        {
            this._maxValue = value;
        }
    }

    public float CurrentValue
    {
        get
        {
            return this._currentValue;
        }
        set
        {
            this._currentValue = value;
        }
    }

    public Camera CurrentCamera
    {
        get
        {
            return this._currentCamera;
        }
        set
        {
            this._currentCamera = value;
        }
    }

    public float MoveSpeed
    {
        get
        {
            return this._moveSpeed;
        }
        set
        {
            this._moveSpeed = value;
        }
    }

    public float RotateSpeed
    {
        get
        {
            return this._rotateSpeed;
        }
        set
        {
            this._rotateSpeed = value;
        }
    }

    public Vector3 TargetPosition
    {
        get
        {
            return this._targetPosition;
        }
        set
        {
            this._targetPosition = value;
        }
    }

    public bool Smooth
    {
        get
        {
            return this._smooth;
        }
        set
        {
            this._smooth = value;
        }
    }

    public event Action<GameObject> onFocused;

    private void Awake()
    {
        // Prefers a Camera on this same object; Start falls back to another camera when none is
        // found here.
        this._currentCamera = base.GetComponent<Camera>();
    }

    private void Start()
    {
        if (this.CurrentCamera == null)
        {
            this.CurrentCamera = Camera.main != null ? Camera.main : Camera.current;
        }
        if (this.Target != null)
        {
            this.CurrentValue = this.GetMinDistance(this.Target.gameObject);
            this.TargetPosition = this.GetTargetPosition(this.Target.gameObject);
        }
    }

    private void Update()
    {
        // Distance and goal position are refreshed every frame, so a target that moves or changes
        // size stays framed.
        if (this.Target != null)
        {
            this.CurrentValue = this.GetMinDistance(this.Target.gameObject);
            this.TargetPosition = this.GetTargetPosition(this.Target.gameObject);
        }
        // AdjustCamera runs before the distance check, so with Smooth off the snap lands first and
        // onFocused fires in the same Update.
        this.AdjustCamera();
        if (this._isFocusing)
        {
            if ((this.CurrentCamera.transform.position - this.TargetPosition).magnitude < 0.2f)
            {
                this._isFocusing = false;
                if (this.onFocused != null)
                {
                    this.onFocused(this.Target.gameObject);
                }
            }
        }
    }

    private void AdjustCamera()
    {
        if (this.Target != null)
        {
            this.CurrentValue = Mathf.Clamp(this.CurrentValue, this.MinValue, this.MaxValue);
            // The pitch applied to the rotation is limited to 0..90 degrees, even though WrapAngle
            // yields -180..180.
            this.XAngle = Mathf.Clamp(this.XAngle, 0f, 90f);
            if (this.Smooth)
            {
                // The lerp factor is speed times frame time, e.g. 5 × 0.02 s = 0.1, closing a
                // tenth of the remaining gap per frame. The approach slows as it nears and never
                // quite lands, which is why Update tests arrival against a 0.2 threshold.
                this.CurrentCamera.transform.position = Vector3.Lerp(this.CurrentCamera.transform.position, this.TargetPosition, this.MoveSpeed * Time.deltaTime);
                this.CurrentCamera.transform.rotation = Quaternion.Lerp(this.CurrentCamera.transform.rotation, Quaternion.Euler(this.XAngle, this.YAngle, 0f), this.RotateSpeed * Time.deltaTime);
            }
            else
            {
                this.CurrentCamera.transform.position = this.TargetPosition;
                this.CurrentCamera.transform.rotation = Quaternion.Euler(this.XAngle, this.YAngle, 0f);
            }
        }
        else if (this.Smooth)
        {
            this.CurrentCamera.transform.position = Vector3.Lerp(this.CurrentCamera.transform.position, this._defaultPosition, this.MoveSpeed * Time.deltaTime);
            this.CurrentCamera.transform.rotation = Quaternion.Lerp(this.CurrentCamera.transform.rotation, Quaternion.Euler(this._defaultAngle), this.RotateSpeed * Time.deltaTime);
        }
        else
        {
            this.CurrentCamera.transform.position = this._defaultPosition;
            this.CurrentCamera.transform.rotation = Quaternion.Euler(this._defaultAngle);
        }
    }

    private Vector3 GetTargetPosition(GameObject go)
    {
        // A null object maps to the world origin without touching the angles.
        if (go == null)
        {
            return Vector3.zero;
        }
        Bounds bounds = this.CalculateBounds(go);
        // The inverse and forward direction transforms undo each other, so direction is (_xDir,
        // _yDir, 0).
        Vector3 direction = go.transform.TransformDirection(go.transform.InverseTransformDirection(this._xDir, this._yDir, 0f));
        // Pitch is the computed x wrapped, e.g. an x of 390 becomes 30, so a positive pitch looks
        // down from above.
        this.XAngle = this.WrapAngle(direction.x);
        // Yaw adds _yDir to direction.y, e.g. a _yDir of 100 gives 200, which wraps to -160.
        this.YAngle = this.WrapAngle(this._yDir + direction.y);
        Quaternion rotation = Quaternion.Euler(this.XAngle, this.YAngle, 0f);
        // Keeps at least MinValue, so a zero-size target is still viewed from MinValue away.
        float distance = Mathf.Max(this.CurrentValue, this.MinValue);
        Vector3 offset = new Vector3(0f, 0f, -distance);
        // Rotating (0, 0, -distance) puts the camera behind the centre along its own forward axis,
        // facing the centre. For example, both angles 0, distance 6 and centre (1, 2, 3) give (1,
        // 2, -3).
        return rotation * offset + bounds.center;
    }

    public void Focus(GameObject go, float xdir, float ydir)
    {
        // A null object is ignored, leaving the current target and focus flag unchanged.
        if (go == null)
        {
            return;
        }
        this._xDir = xdir;
        this._yDir = ydir;
        this.Target = go;
        // The Target setter already computed these; they are recomputed here with the new
        // directions and the new target.
        this.CurrentValue = this.GetMinDistance(go);
        this.TargetPosition = this.GetTargetPosition(go);
        this._isFocusing = true;
    }

    private Bounds CalculateBounds(GameObject go)
    {
        // Starting from a zero-size box at the pivot means the result always contains the object's
        // position, and an object with no renderers yields a zero-size box there.
        Bounds result = new Bounds(go.transform.position, Vector3.zero);
        Component[] componentsInChildren = go.GetComponentsInChildren(typeof(Renderer));
        foreach (Component component in componentsInChildren)
        {
            Renderer renderer = (Renderer)component;
            result.Encapsulate(renderer.bounds);
        }
        return result;
    }

    private float WrapAngle(float a)
    {
        // Brings the angle into -180..180, e.g. -200 becomes 160 and 540 becomes 180.
        while (a < -180f)
        {
            a += 360f;
        }
        while (a > 180f)
        {
            a -= 360f;
        }
        return a;
    }

    private float GetMinDistance(GameObject go)
    {
        if (go == null)
        {
            return 0f;
        }
        Bounds bounds = this.CalculateBounds(go);
        // Takes half the bounds diagonal as a bounding-sphere radius and divides it by the sine of
        // half the narrower field of view, where the horizontal field is
        // 2·atan(tan(vertical/2)·aspect). For example, a vertical field of 60° and aspect 16/9
        // give a horizontal field of about 91.5°, so 60° is used: sin 30° = 0.5, and a diagonal of
        // 4 gives a distance of 4.
        return bounds.size.magnitude / 2f / Mathf.Sin(Mathf.Min(this.CurrentCamera.fieldOfView, 2f * Mathf.Atan(Mathf.Tan(this.CurrentCamera.fieldOfView * 0.017453292f / 2f) * this.CurrentCamera.aspect) * 57.29578f) * 0.017453292f / 2f);
    }

    private float GetMaxDistance(GameObject go)
    {
        if (go == null)
        {
            return 0f;
        }
        Bounds bounds = this.CalculateBounds(go);
        float smallest = Mathf.Min(new float[]
        {
            bounds.size.x,
            bounds.size.y,
            bounds.size.z
        });
        return smallest / Mathf.Sin(Mathf.Min(this.CurrentCamera.fieldOfView, 2f * Mathf.Atan(Mathf.Tan(this.CurrentCamera.fieldOfView * 0.017453292f / 2f) * this.CurrentCamera.aspect) * 57.29578f) * 0.017453292f / 2f);
    }
}
