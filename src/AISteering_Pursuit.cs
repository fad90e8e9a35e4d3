/*
 * Steers the vehicle toward a moving target's predicted position along a turning arc. Update
 * passes both positions through the vehicle's fixingVector and extends the target's movement since
 * the previous frame. It then hands the offset to GetTurningVector, which uses GetCenter to find
 * the arc. The result is added to the vehicle's currentForce, blended by weighting. Start must run
 * first, because Update reads the cached vehicle.
 */
using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Pursuit")]
public class AISteering_Pursuit : MonoBehaviour
{
    //Inspector variables
    public float predictionFrames;
    public float range;
    public Transform target;
    public bool infiniteRange = true;

    [Range(0f, 1f)]
    public float weighting = 1f;
    
    // Internal Computations Variables
    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _previousTargetPosition;
    private Vector3 _targetP;
    private AISteering_Vehicle _vehicle;
    private Vector3 _center;
    private float _radius;
    private float _angle;

    //AIS_DynamicSeek code for pursuit style following

    private Vector3 GetTurningVector(Vector3 vector)
    {
        _center = GetCenter();
        _radius = (_center - _position).magnitude;

        _angle = Vector3.Angle((_position - _center), (_targetP - _center));

        // This is positive when the target lies to the right of forward, so the rotation below
        // turns toward it.
        float c = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(transform.forward, vector)));

        float angle = _angle*c;

        if ((vector.normalized != transform.forward.normalized))
        {
            float speed = (_targetP - _position).normalized.magnitude*_vehicle.max_force;
            // Speed equals max_force, so with max_force 1 on radius 5 this turns 0.2 rad, about
            // 11.5 degrees, per frame.
            float angularSpeed = (speed/_radius)*Mathf.Rad2Deg;
            Vector3 result = MathUtil.PointRotate(_center, _position, angle >= 0 ? angularSpeed : -angularSpeed);
            return !float.IsNaN(result.x) ? result - _position : Vector3.zero;
        }
        else
        {
            // When the character faces the target exactly, the raw offset is returned without
            // being scaled to max_force.
            Vector3 result = (_targetP - _position);
            return !float.IsNaN(result.x) ? result : Vector3.zero;
        }
    }

    /// <summary>
    /// The centre of the circle tangent to forward at the position and passing through the target
    /// is where the forward perpendicular meets the chord's bisector.
    /// </summary>
    private Vector3 GetCenter()
    {
        Vector3 targetDir = Quaternion.AngleAxis(90, Vector3.up)*transform.forward;
        Vector3 midPoint = (transform.position + _targetP)/2;
        Vector3 midPointDir = Quaternion.AngleAxis(90, Vector3.up)*(_targetP - transform.position).normalized;
        return MathUtil.GetIntersectionV(transform.position, targetDir, midPoint, midPointDir);
    }


    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (target != null)
        {
            // Non Map axis DYNAMIC SEEK CODE
            _targetP = Vector3.Scale(target.position, _vehicle.fixingVector);
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(_targetP, _position);


            //Predict ahead
            float time = _distance*predictionFrames;

            //if I'm facing away from the target just go straight at it
            if (Vector3.Dot((_targetP - _position), (_targetP*(1 + time) - _previousTargetPosition*time - _position)) < 0)
            {
                // The prediction is dropped when the predicted point lies opposite the target's
                // current direction.
                time = 0f;
            }

            // Outside range, _d_velocity keeps last frame's value, which is still applied below.
            if (infiniteRange || (_distance <= range))
            {
                _d_velocity = GetTurningVector(_targetP*(1 + time) - _previousTargetPosition*time - (_position));
            }

            // Must be stored after the prediction so that the next frame can measure the target's
            // movement.
            _previousTargetPosition = _targetP;

            // A zero result adds no force, rather than braking against the current velocity.
            if (_d_velocity != Vector3.zero)
            {
                _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
        }
    }
    
    /// <summary>
    /// Draws the last computed centre, radius and target ray in the editor.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(_position, _targetP - _position);
        Gizmos.DrawWireSphere(_center,  0.3f);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(_center, _radius);
        Gizmos.DrawLine(_position, _center);
    }
}
