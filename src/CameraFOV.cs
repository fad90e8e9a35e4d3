/*
 * Rescales the field of view each frame from the target's distance, so the target appears at the
 * size it would have at distance rate.
 */
using UnityEngine;

public class CameraFOV : MonoBehaviour
{
    public Transform target;
    private Camera camera;
    public float rate;
    private float initTan;
    void Start()
    {
        camera = GetComponent<Camera>();
        initTan = Mathf.Tan(camera.fieldOfView / 2 * Mathf.Deg2Rad);
    }

    // Update is called once per frame
    void Update()
    {
        float dis = Vector3.Distance(target.transform.position, camera.transform.position);
        // The half-angle tangent falls as distance grows: a 60° start at twice rate gives about
        // 32°.
        float tan = initTan * (1f / dis * rate);
        float rad = Mathf.Atan(tan);
        float angle = rad * Mathf.Rad2Deg;
        camera.fieldOfView = angle * 2;
    }
}
