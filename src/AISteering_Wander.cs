/*
 * Makes the vehicle wander by aiming it at a random point on a circle placed ahead of it. A new
 * point is chosen every wanderInternal seconds. Each frame the offset to that point is capped and
 * weighted, then added to AISteering_Vehicle.currentForce for the vehicle's LateUpdate to consume.
 */
using UnityEngine;

[RequireComponent(typeof (AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Wander")]
public class AISteering_Wander : MonoBehaviour
{
    public float circleDistance = 30f;

    public float circleRadius = 10f;
    public float fanAngle = 75f;
    public float maxWanderAmount = 1f;
    public float wanderInternal = 0.2f;
    [Range(0, 1)] public float weighting = 0.5f;
    private AISteering_Vehicle _vehicle;

    private Vector3 _wanderForce;
    private Vector3 _position;
    private Vector3 _posOnCircle;
    private float _timeTill;

    private Vector3 GetPointOnCircle(Vector3 position, float radius)
    {
        // The angle is drawn from a fan of fanAngle degrees centred on 90, minus the yaw, so it
        // stays ahead. With yaw 0 and fan 75, an angle of 90 gives cos 0 and sin 1, placing the
        // point radius further along +z.
        float angle = Random.Range(-fanAngle/2 + 90, fanAngle/2 + 90) - transform.rotation.eulerAngles.y;
        position.x = position.x + Mathf.Cos(angle*Mathf.Deg2Rad)*radius;
        position.z = position.z + Mathf.Sin(angle*Mathf.Deg2Rad)*radius;
        return position;
    }

    private Vector3 GetWanderTarget()
    {
        Vector3 position = transform.position + transform.forward*circleDistance;
        return GetPointOnCircle(position, circleRadius);
    }

    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();

        _posOnCircle = GetWanderTarget();
    }

    private void Update()
    {
        _position = Vector3.Scale(transform.position, _vehicle.fixingVector);

        // After a reset to 0 the timer keeps counting. If wanderInternal is 0 or less the branch
        // never runs and the target chosen in Start is kept.
        if (_timeTill < wanderInternal)
        {
            _timeTill += TimeManager.DeltaTime;
            if (_timeTill >= wanderInternal)
            {
                _timeTill = 0;
                _posOnCircle = GetWanderTarget();
            }
        }

        // The offset is masked to the free axes and capped at maxWanderAmount before weighting
        // scales it down.
        _wanderForce = _vehicle.truncate(Vector3.Scale((_posOnCircle - _position), _vehicle.fixingVector), maxWanderAmount);
        _vehicle.currentForce += _wanderForce*weighting;
    }

    private void OnDrawGizmos()
    {
        if (enabled)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, _posOnCircle);
        }
    }
}
