/*
 * Drives the main scene camera from touch gestures and per-frame updates. Swipe and pinch handlers
 * come from InputManager once RegisterSwipeEvent and RegisterPinchEvent have run, and an
 * EventCenter LockInput event can suspend dragging. With no follow target a swipe pans the camera
 * inside rectangular field limits; with one it changes pitch and yaw instead, while a pinch moves
 * the camera along its view axis. LateUpdate then orbits a follow target, or eases toward a focus
 * target, or slides toward a drag target, checked in that order, and eases height toward
 * targetHeight when not following. Each scene preset sets position, rotation, field of view,
 * height and pan direction, then calls ResetCamera.
 */
using DG.Tweening;
using Game.Config;
using UnityEngine;
using Game.Event;

/// <summary>
/// Scene camera singleton: drag panning, pinch zoom, follow and focus modes, shake, and per-scene
/// preset views.
/// </summary>
public class CameraController : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so Instance is null until an Awake has run, and the last one to run wins.
    /// </summary>
    private static CameraController instance;
    /// <summary>
    /// Cached from Camera.main in Awake; every move acts on this camera's transform, not on this
    /// component's object.
    /// </summary>
    private Camera mCamera;
	private Transform cameraTransform;
    /// <summary>
    /// Last swipe position in screen pixels; OnSwipeStart seeds it and OnSwipe replaces it on each
    /// event, so pan offsets are per-event deltas.
    /// </summary>
    private Vector3 tempMousePosition;
    public Vector3 homeScenePos = new Vector3(0f, 20.7f, 21.7f);
    //封面页的摄像机数值
    public Vector3 commissionPos = new Vector3(0f, 24.71f, 26.84f);
    /// <summary>
    /// Stored as (max, min) by SetFiledLimit; LimitCamera uses .x as the upper and .y as the lower
    /// bound of localPosition.x.
    /// </summary>
    private Vector2 fieldLimitX;
    /// <summary>
    /// Same (max, min) layout as fieldLimitX, applied to localPosition.z.
    /// </summary>
    private Vector2 fieldLimitZ;

    public float minDistance;
    public float maxDistance;
    /// <summary>
    /// Net distance moved by pinch zoom since the last ResetCamera; SetCameraZoom(true) raises it
    /// and SetCameraZoom(false) lowers it.
    /// </summary>
    private float currentDistance;
    //营地场景的摄像机位置
    public Vector3 campScenePos;
    public Vector3 pveScenePos;
    /// <summary>
    /// Height of the last preset applied; ResetCamera and SetOrigPos copy it into targetHeight.
    /// </summary>
    private float origHeight;
    /// <summary>
    /// Height goal that LateUpdate eases toward whenever nothing is followed.
    /// </summary>
    private float targetHeight;
    public float focusSpeed;
    private Tweener movePosTween;
    /// <summary>
    /// Sign applied to pan movement in MoveCamera; SetMoveInverse sets it to -1 or 1.
    /// </summary>
    private int dir = 1;
    public float commissionDirection = 180;
    private float homeDirection = 180;
    private float defaultDirection = 135;
    /// <summary>
    /// Yaw in degrees that rotates pan offsets so a drag follows the screen axes; presets set it to
    /// 180 for home and commission and 135 for camp and PVE.
    /// </summary>
    private float cameraDirection;
    public float cameraSpeed = 1;
    public float pushSpeed = 50.0f;
    private Transform followTarget;
    private Transform focusTarget;

    public float xAngle = 7;
    private float yAngle;

    private float _minXangle = 7;
    private float _maxXangle = 45;

    private bool canShock = true;

    /// <summary>
    /// Raised or cleared by LockInput events through SetLockInput and cleared by Init; while true
    /// OnSwipe ignores all swipes.
    /// </summary>
    protected bool LockInput = false;

    public float MaxXangle
    {
        get { return _maxXangle; }
    }

    public float MinXangle
    {
        get { return _minXangle; }
    }

    public static CameraController Instance
    {
        get
        {
            return instance;
        }
    }

    //是否允许进行左右拖动
    public bool IsAllowMove { get; set; }
    //是否允许颠簸效果
    public bool CanShake
    {
        get { return canShock; }
        set { canShock = value; }
    }
    //是否允许摄像机的缩放
    public bool CanZoom { get; set; }
    //是否允许进行摄像机的左右拖拽
    public bool UnLocked { get; set; }



    public void SetPosition(Vector3 pos)
    {
        cameraTransform.position = pos;
    }

    public void SetEulerAngles(Vector3 eulerAngles)
    {
        cameraTransform.eulerAngles = eulerAngles;
    }

    public void SetFieldOfView(float value)
    {
        MainCamera.fieldOfView = value;
    }

    /// <summary>
    /// Arguments go max before min; if a max is below its min, LimitCamera clamps every position on
    /// that axis to one of the two edges.
    /// </summary>
    public void SetFiledLimit(float maxX, float minX, float maxZ, float minZ)
    {
        fieldLimitX = new Vector2(maxX, minX);
        fieldLimitZ = new Vector2(maxZ, minZ);
    }


    /// <summary>
    /// Camera.main is the camera tagged MainCamera, so that camera must exist when this component
    /// wakes.
    /// </summary>
    void Awake()
    {
        instance = this;
        cameraTransform = Camera.main.transform;
        mCamera = Camera.main;
    }

    public Camera MainCamera
    {
        get
        {
            return mCamera;
        }
    }

    public void Init()
    {
        LockInput = false;
    }


    /// <summary>
    /// Pair with UnRegisterSwipeEvent; registering twice adds each handler twice, so one swipe
    /// would be applied twice.
    /// </summary>
    public void RegisterSwipeEvent()
    {
        InputManager.Instance.swipeStartEvent += OnSwipeStart;
        InputManager.Instance.swipeEvent += OnSwipe;
        Singleton<EventCenter>.Instance.RegisterListener(EnumEventType.LockInput, SetLockInput);
        // Swipe rotation speed in follow mode comes from config once registration happens; before
        // that it stays 0.1.
        first_rotate_ratio = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("ConstFirstViewAngelSpeed").value;
    }

    protected void SetLockInput(GameEvent ev)
    {
        LockInput = (bool)ev.Param;
    }

    public void UnRegisterSwipeEvent() {
        InputManager.Instance.swipeStartEvent -= OnSwipeStart;
        InputManager.Instance.swipeEvent -= OnSwipe;
        Singleton<EventCenter>.Instance.UnRegisterListener(EnumEventType.LockInput, SetLockInput);
    }


    /// <summary>
    /// Pair with UnRegisterPinchEvent; these handlers zoom only while CanZoom is true and nothing
    /// is followed.
    /// </summary>
    public void RegisterPinchEvent() {
        InputManager.Instance.pinchInEvent += OnPinchIn;
        InputManager.Instance.pinchOutEvent += OnPinchOut;
    }

    public void UnRegisterPinchEvent() {
        InputManager.Instance.pinchInEvent -= OnPinchIn;
        InputManager.Instance.pinchOutEvent -= OnPinchOut;
    }

    /// <summary>
    /// Folds an angle into -180..180 by whole turns: 350 becomes -10 and -200 becomes 160.
    /// </summary>
    protected virtual float WrapAngle(float a)
    {
        while (a < -180) a += 360;
        while (a > 180) a -= 360;
        return a;
    }

    public void OnSwipeStart(Gesture gesture)
    {
        tempMousePosition = new Vector3(gesture.position.x, gesture.position.y, 0);
    }

    void OnSwipe(Gesture gesture)
    {
        // Dragging also needs UnLocked and no LockInput (panning also needs IsAllowMove), and the
        // touch must not be on UI.
        if (InputManager.Instance.IsTouchOnUI || (!IsAllowMove && followTarget == null) || !UnLocked || LockInput) return;
        var v = new Vector3(gesture.position.x, gesture.position.y, 0);
        // Offset is measured from the previous swipe event, not from where the swipe started.
        var offset = v - tempMousePosition;
        tempMousePosition = v;
        if (followTarget == null)
            MoveCamera(offset);
        else {
            // Follow mode uses the gesture's own delta: dragging up lowers pitch and dragging
            // right raises yaw, so 20 px at ratio 0.1 gives 2 degrees.
            xAngle -= gesture.deltaPosition.y * first_rotate_ratio;
            yAngle += gesture.deltaPosition.x * first_rotate_ratio;
            xAngle = WrapAngle(xAngle);
            yAngle = WrapAngle(yAngle);
        }
    }

    /// <summary>
    /// Pinching in moves the camera backward along its view axis, but only while nothing is
    /// followed.
    /// </summary>
    void OnPinchIn(Gesture gesture)
    {
        if (InputManager.Instance.IsTouchOnUI)
            return;

        if (!CanZoom)
            return;

        if (followTarget == null)
            SetCameraZoom (false);
    }

    void OnPinchOut(Gesture gesture)
    {
        if (InputManager.Instance.IsTouchOnUI)
            return;

        if (!CanZoom)
            return;

        if (followTarget == null)
            SetCameraZoom (true);
    }

    public void SetMoveInverse(bool isInverse)
    {
        if (isInverse)
        {
            dir = -1;
        }            
        else
        {
            dir = 1;
        }
    }

    void MoveCamera(Vector3 offset)
    {
        // Screen y becomes world z. Axes are scaled separately (x/15, y/8.5), then rotated by the
        // scene's view direction.
        offset.z = offset.y;
        offset.y = 0;
        offset.x = offset.x / 15f;
        offset.z = offset.z / 8.5f;
        // Example: a 30 by 17 px drag becomes (2, 0, 2); yaw 180 turns it to (-2, 0, -2), and
        // subtracting that with dir 1 and cameraSpeed 1 moves the camera by (+2, 0, +2).
        cameraTransform.localPosition -= dir * (Quaternion.Euler(new Vector3(0f, cameraDirection,0f)) * offset * cameraSpeed);
        LimitCamera();
    }

    /// <summary>
    /// Clamps localPosition x and z separately into the field limits and leaves y alone; until
    /// SetFiledLimit runs both limits are zero, which pins x and z to 0.
    /// </summary>
    void LimitCamera()
    {
        if (cameraTransform.localPosition.x > fieldLimitX.x)
        {
            cameraTransform.localPosition = new Vector3(fieldLimitX.x, cameraTransform.localPosition.y, cameraTransform.localPosition.z);
        }
        else if (cameraTransform.localPosition.x < fieldLimitX.y)
        {
            cameraTransform.localPosition = new Vector3(fieldLimitX.y, cameraTransform.localPosition.y, cameraTransform.localPosition.z);
        }
        if (cameraTransform.localPosition.z > fieldLimitZ.x)
        {
            cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, cameraTransform.localPosition.y, fieldLimitZ.x);
        }
        else if (cameraTransform.localPosition.z < fieldLimitZ.y)
        {
            cameraTransform.localPosition = new Vector3(cameraTransform.localPosition.x, cameraTransform.localPosition.y, fieldLimitZ.y);
        }
    }

    public void SetCameraZoom(bool bZoomOut)
    {
        // currentDistance tracks how far the camera has moved and is capped between minDistance
        // and maxDistance. Height is re-synced after each step so LateUpdate does not pull the
        // camera back.
        if (bZoomOut && currentDistance < maxDistance)
        {
            // At pushSpeed 50 and 60 fps one call moves about 0.83 units; the cap is checked
            // before the step, so currentDistance can end up to one step past it.
            currentDistance += Time.deltaTime * pushSpeed;
            cameraTransform.Translate(Vector3.forward * Time.deltaTime * pushSpeed);
            SetHeight(cameraTransform.position.y);
        }
        else if (!bZoomOut && currentDistance > minDistance)
        {
            currentDistance -= Time.deltaTime * pushSpeed;
            cameraTransform.Translate(-Vector3.forward * Time.deltaTime * pushSpeed);
            SetHeight(cameraTransform.position.y);
        }
    }

    /// <summary>
    /// Applies the rotation at once with the current pitch; in follow mode LateUpdate goes on using
    /// this yaw.
    /// </summary>
    public void SetTargetAngle(float angle)
    {
        yAngle = WrapAngle(angle);
        UDebug.Log("yAngle->" + yAngle);
        cameraTransform.rotation = Quaternion.Euler(xAngle, yAngle, 0);
    }

    //颠簸效果
    public void ShakeCamera()
    {
        // DOTween rotation shake of 0.6 s with strength 2, vibrato 25 and randomness 90; it does
        // nothing while following, because FollowTarget clears canShock.
        if (canShock)
            cameraTransform.DOShakeRotation(0.6f, 2, 25, 90);
    }

    //重置封面页摄像机的位置
    public void ResetCommissionCameraPos()
    {
        // Unlike the other presets, this one also turns off panning and dragging; the others leave
        // IsAllowMove and UnLocked unchanged.
        cameraTransform.position = commissionPos;
        cameraTransform.localEulerAngles = new Vector3(44.8f, 180, 0);
        SetFieldOfView(30);
        origHeight = commissionPos.y;
        cameraDirection = commissionDirection;
        IsAllowMove = false;
        UnLocked = false;
        ResetCamera();
    }

    //重置营地场景下的摄像机位置
    public void ResetCampCameraPos()
    {
        // Writes localPosition and keeps the current field of view.
        cameraTransform.localPosition = campScenePos;
        cameraTransform.localEulerAngles = new Vector3(45, 135, 0);
        origHeight = campScenePos.y;
        cameraDirection = defaultDirection;
        ResetCamera();
    }

    //重置PVE场景下的摄像机位置
    public void ResetPVECameraPos()
    {
        // Only the height comes from config; x and z keep their inspector values, and the stored
        // field is updated so that releasing a follow target reads the same height.
        float height = Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("NormalCameraHight").value;
        pveScenePos = new Vector3(pveScenePos.x, height, pveScenePos.z);
        cameraTransform.localPosition = pveScenePos;
        cameraTransform.localEulerAngles = new Vector3(45, 135, 0);
        SetFieldOfView(30);
        origHeight = pveScenePos.y;
        cameraDirection = defaultDirection;
        ResetCamera();
    }

    //重置船坞场景下的摄像机位置
    public void ResetHomeCameraPos()
    {
        // Reassigned to its constant each time, so inspector edits to homeScenePos do not change
        // this preset.
        homeScenePos = new Vector3(0f, 20.7f, 21.7f);
        cameraTransform.localPosition = homeScenePos;
        cameraTransform.localEulerAngles = new Vector3(34, 180, 0);
        SetFieldOfView(54);
        origHeight = homeScenePos.y;
        cameraDirection = homeDirection;
        ResetCamera();
    }

    /// <summary>
    /// Shared tail of every preset: height target returns to the preset height, zoom distance and
    /// yaw reset, shake re-enabled.
    /// </summary>
    void ResetCamera()
    {
        targetHeight = origHeight;
        yAngle = 0;
        currentDistance = 0;
        canShock = true;
    }

    public Vector3 GetCameraPosition()
    {
        return cameraTransform.position;
    }

    //聚焦的目标点
    public Transform FocusTarget
    {
        get {
            return focusTarget;
        }
        // Focus cannot be set while following; trying to do so clears focus.
        set
        {
            if (followTarget != null)
            {
                focusTarget = null;
                return;
            }
            focusTarget = value;
        }
    }

    //跟随的目标点
    public Transform FollowTarget
    {
        get
        {
            return followTarget;
        }
        // Setting a target turns off panning and shake and drops focus; from then on LateUpdate
        // places the camera on the orbit each frame.
        set {
            if (value != null)
            {
                IsAllowMove = false;
                canShock = false;
                focusTarget = null;
                var offset = GetFollowPos(value);
                followTarget = value;
            }
            else
            {
                // Setting null when nothing is followed does nothing.
                if (followTarget == null) return;
                // Release tweens for 0.5 s to the 135-degree view of the last target at PVE
                // height, so height 20 gives 14.6 units back on x and forward on z.
                float distance = 0.73f * pveScenePos.y;
                Vector3 endPos;
                var org = followTarget.position;
                endPos = new Vector3(org.x - distance, pveScenePos.y, followTarget.position.z + distance);
                SetHeight(pveScenePos.y);
                preTarget = followTarget;
                cameraTransform.DOMove(endPos, 0.5f, false).OnComplete(() =>
                {
                    // Panning, shake and focus on the released target come back only once the move
                    // tween completes.
                    IsAllowMove = true;
                    focusTarget = preTarget;
                    canShock = true;
                });
                cameraTransform.DORotate(new Vector3(45f, 135, 0), 0.5f);
                // Cleared before the tween ends, so LateUpdate stops orbiting at once and the
                // tween moves the camera.
                followTarget = null;
            }
        }
    }
    /// <summary>
    /// Holds the released follow target until the tween's completion callback makes it the focus
    /// target.
    /// </summary>
    private Transform preTarget;

    public Transform DragTarget
    {
        get;
        set;
    }

    /// <summary>
    /// Jumps the camera straight to the 135-degree view of target, keeping its height, without
    /// starting follow mode; null targets and calls made while following are ignored.
    /// </summary>
    public void SetFollowTarget(Transform target)
    {
        if(target != null && followTarget == null)
        {
            // Offset of 0.73 times height on -x and +z places the target in view at the 135-degree
            // yaw; at height 20 that is 14.6 units each way.
            float distance = 0.73f * cameraTransform.position.y;
            cameraTransform.position = new Vector3(target.position.x - distance, cameraTransform.position.y, target.position.z + distance);
            return;
        }
    }

    private void SetFollowDragTarget(Transform target)
    {
        float distance = 0.73f * cameraTransform.position.y;
        Vector3 endPos;
        var s_position = target.position;
        endPos = new Vector3(s_position.x - distance, cameraTransform.position.y, target.position.z + distance);
        // Factor 2 times deltaTime, about 0.033 at 60 fps, covers a small share of the remaining
        // gap each frame; Slerp can also shift y, and the next line puts it back.
        cameraTransform.position = Vector3.Slerp(cameraTransform.position, endPos, Time.deltaTime * 2f);
        // Height is restored to distance/0.73, which is the height before the Slerp.
        cameraTransform.position = new Vector3(cameraTransform.position.x, distance / 0.73f, cameraTransform.position.z);
        LimitCamera();
    }

    void LateUpdate()
    {
        // When not following, height eases toward targetHeight at 1.5 times deltaTime per frame.
        if (cameraTransform.position.y != targetHeight && followTarget == null)
        {
            Vector3 moveTargetPosition;
            var cameraPos = cameraTransform.position;
            moveTargetPosition = new Vector3(cameraPos.x, targetHeight, cameraTransform.position.z);
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, moveTargetPosition, Time.deltaTime * 1.5f);
        }
        if (followTarget != null)
        {
            // Pitch is clamped to 7–45 degrees only while following; WrapAngle alone allows -180
            // to 180.
            xAngle = Mathf.Clamp(xAngle, _minXangle, _maxXangle);
            cameraTransform.position = GetFollowPos(followTarget);
            cameraTransform.rotation = Quaternion.Euler(xAngle, yAngle, 0f);
        }
        else if (focusTarget != null)
        {
            // Offset uses the current height while y eases toward targetHeight, at 3 times
            // deltaTime per frame.
            float distance = 0.73f * cameraTransform.position.y;
            Vector3 endPos;
            var s_position = focusTarget.position;
            endPos = new Vector3(s_position.x - distance, targetHeight, focusTarget.position.z + distance);
            cameraTransform.position = Vector3.Lerp(cameraTransform.position, endPos, Time.deltaTime * 3);
        }
        else if (DragTarget != null)
        {
            SetFollowDragTarget(DragTarget);
        }
    }

    Vector3 GetFollowPos(Transform trans)
    {
		// While following, the camera orbits 18 units behind the target at 1.5 above it. Otherwise
		// it returns a point behind trans at the fixed followHeight.
		if (followTarget != null) {
			var rotation = Quaternion.Euler (xAngle, yAngle, 0);
			var offset = new Vector3 (0, 0, -followDistance);
			// With pitch 45 and yaw 0, the offset (0, 0, -18) rotates to about (0, 12.7, -12.7),
			// so the camera sits 12.7 behind and 14.2 above the target.
			return rotation * offset + followTarget.position + Vector3.up * 1.5f;
		} else {
			Vector3 target = trans.position - Quaternion.Euler (0, yAngle, 0) * trans.forward * followDistance;
			return new Vector3 (target.x, followHeight, target.z);
		}
    }

    /// <summary>
    /// Orbit radius in follow mode, and the distance behind trans in GetFollowPos's other branch.
    /// </summary>
    public float followDistance = 18;
    public float followHeight = 4;

    public float moveSpeed = 5;
    public float rotateSpeed = 5;

	private float first_rotate_ratio = 0.1f;

    /// <summary>
    /// Only sets the goal, and LateUpdate eases toward it; at 0.1 s deltaTime a 10-unit gap shrinks
    /// by 15 percent in one frame.
    /// </summary>
    public void SetHeight(float height)
    {
        targetHeight = height;
    }

    /// <summary>
    /// Uses the configured AutoCameraHight value as the height goal.
    /// </summary>
    public void SetAutoFightHeight()
    {
        SetHeight(Singleton<DataCenter>.Instance.GetConfigData<ConstConfig>("AutoCameraHight").value);
    }

    public float OrignalHieght
    {
        get
        {
            return origHeight;
        }
    }
    //重置摄像机高度
    public void SetOrigPos()
    {
        // Returns the height goal to the last preset's height without touching x, z or rotation.
        targetHeight = origHeight;
    }
}
