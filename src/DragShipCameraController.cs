/*
 * Keeps a camera at its starting height, trailing FollowTarget diagonally and looking at it each
 * Update; Awake stores the single Instance reference and that starting height.
 */
using UnityEngine;

public class DragShipCameraController : MonoBehaviour {
    private static DragShipCameraController instance;

    private Camera dCamera;

    private Transform dCameraTrans;
    //摄像机的初始高度
    private float origHeight;

    public static DragShipCameraController Instance
    {
        get
        {
            return instance;
        }
    }
    void Awake()
    {
        instance = this;
        dCamera = GetComponent<Camera>();
        dCameraTrans = this.transform;
        
        origHeight = dCameraTrans.position.y;
    }

    void Start()
    {
    }

	void Update () {
        if (FollowTarget != null)
        {
            //摄像机位置的更新
			float distance = 0.73f * dCameraTrans.position.y;
			Vector3 target;
			var pos = FollowTarget.position;
			// The offset is 0.73 times the current height, and y is reset to origHeight every
			// frame, so at height 10 the camera sits 7.3 units toward -x and +z of the target.
			target = new Vector3(pos.x - distance, origHeight, FollowTarget.position.z + distance);
            dCameraTrans.position = target;
            dCameraTrans.LookAt(FollowTarget.position);
        }
    }

    public void SetFieldOfView(float value)
    {
        dCamera.fieldOfView = value;
    }

    public Transform FollowTarget
    {
        set; get;
    }
}
