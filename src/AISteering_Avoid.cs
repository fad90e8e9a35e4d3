/*
 * Each frame that a target is set and in range, both positions are masked by fixingVector and a
 * turning step is computed. That step lies on a circle tangent to the vehicle's heading that
 * passes through the target. It is negated so the vehicle steers away, and its difference from the
 * current velocity is added to the vehicle's currentForce. GetCenter finds the circle and
 * GetTurningVector steps along it, both reading the _position and _targetP fields that Update
 * fills first. The gizmo draws whatever the last Update cached.
 */
using UnityEngine;

/// <summary>
/// Avoids a target by predicting future position, adapts in orbits.
/// </summary>
[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Avoid")]
public class AISteering_Avoid : MonoBehaviour
{
    #region public variables
    public float range;
    public Transform target;
    #endregion

    #region private variables
    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _targetP;
    private AISteering_Vehicle _vehicle;

    private Vector3 _center;
    private float _radius;
    private float _angle;
    #endregion

    #region Variables

    public bool infiniteRange = true;
    [Range(0, 1f)]
    public float weighting = 1;
    #endregion

    #region functions
    /// <summary>
    /// Gets the turning vector. When incercepcted, the vehicle moves tangent to the predicted trajectory of the target in uniform circular movement.
    /// </summary>
    private Vector3 GetTurningVector(Vector3 vector)
    {
        Vector3 center = GetCenter();
        // The computed center is reflected through the vehicle position for the gizmo. Its
        // distance to the vehicle equals the real radius, while the rotation below still pivots on
        // the unreflected center.
        _center = _position - (center - _position);
        _radius = (_center - _position).magnitude;
        // Unsigned angle in the range 0 to 180 degrees between the vehicle and the target, as seen
        // from the circle center.
        _angle = Vector3.Angle(_position - center, _targetP - center);
        // Mathf.Sign returns 1 for 0, so direction is always +1 or -1. It tells which side of the
        // heading the passed vector lies on, about world up.
        float direction = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(transform.forward, vector)));
        float signedAngle = _angle * direction;
        float positiveAngle = (signedAngle + 360) % 360;
        // When the passed vector lies exactly along the heading, the circle is skipped and the
        // straight offset to the target is returned.
        if (vector.normalized != transform.forward.normalized)
        {
            Vector3 ni = _targetP - _position;
            Vector3 dir = ni.normalized;
            // dir has unit length unless the two points coincide, so the arc length is normally
            // max_force.
            float distinWay = dir.magnitude * _vehicle.max_force;
            // Converts arc length to degrees. For example, max_force 100 on a radius of 50 gives 2
            // radians, about 114.6 degrees.
            float distAngle = Mathf.Rad2Deg * (distinWay / _radius);

            // The vehicle position is rotated about the center, clockwise or counter-clockwise by
            // the side sign. The offset from the current position is one step along the circle.
            Vector3 vectorToSend = MathUtil.PointRotate(center, _position, signedAngle >= 0 ? distAngle : -distAngle);

            // A result with a NaN x component yields no turning force.
            if (!float.IsNaN(vectorToSend.x))
            {
                return vectorToSend - _position;
            }
            else
            {
                return Vector3.zero;
            }
        }
        else
        {
            Vector3 toRetorno_ = _targetP - _position;
            if (!float.IsNaN(toRetorno_.x))
            {
                return toRetorno_;
            }
            else
            {
                return Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Gets the center of the radius of the trajectory.
    /// </summary>
    private Vector3 GetCenter()
    {
        // Forward rotated 90 degrees about world up. The line through the vehicle along it holds
        // the center of every circle tangent to the heading.
        Vector3 p_dir = Quaternion.AngleAxis(90, Vector3.up) * transform.forward;
        Vector3 p_centro = (transform.position + _targetP) / 2f;
        // With p_centro, this defines the perpendicular bisector of the vehicle-target chord. Its
        // intersection with the line above is equidistant from both points.
        Vector3 v_dir = Quaternion.AngleAxis(90, Vector3.up) * (_targetP - transform.position).normalized;

        return MathUtil.GetIntersectionV(transform.position, p_dir, p_centro, v_dir);
    }

    /// <summary>
    /// Initialization.
    /// </summary>
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
    }

    private void Update()
    {
        if (target != null)
        {
            // With a fixingVector such as (1,0,1), both points are flattened to y = 0 before the
            // distance check.
            _targetP = Vector3.Scale(target.position, _vehicle.fixingVector);
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(_targetP, _position);

            if (infiniteRange || _distance <= range)
            {
                // Passing the offset from target to vehicle and negating the result makes the step
                // point away from the target.
                _d_velocity = -GetTurningVector(_position - _targetP);
                // Desired minus current velocity acts as a velocity-matching correction, summed
                // with the other behaviours' forces.
                _vehicle.currentForce += ((_d_velocity - _vehicle.velocity) * weighting);
            }
        }
    }

    /// <summary>
    /// Draws Gizmos.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawRay(_position, _targetP - _position);
        Gizmos.DrawWireSphere(_center, 0.3f);
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(_center, _radius);
        Gizmos.DrawLine(_position, _center);
    }
    #endregion
}
