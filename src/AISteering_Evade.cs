/*
 * Each frame that a target is set, both positions are masked by fixingVector. The target's
 * position is then extrapolated from its movement since the last frame, by an amount that grows
 * with distance. Within range, a turning step on a circle tangent to the vehicle's heading is
 * computed for that predicted point and negated, and its difference from the current velocity is
 * added to currentForce. Out of range, no force is added. _previousTargetPosition is updated on
 * every frame that a target exists, in range or not. GetCenter and GetTurningVector read the
 * _position and _targetP fields that Update fills first.
 */
using UnityEngine;

/// <summary>
/// Evades a target by predicting future position, adapts in orbits.
/// </summary>
[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Evade")]
public class AISteering_Evade : MonoBehaviour
{
    #region public variables
    public float predictionFrames;
    public float range;
    public Transform target;
    #endregion

    #region private variables
    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _previousTargetPosition;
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
        // Reflected center, used for the gizmo and for a radius equal to the true center's
        // distance from the vehicle.
        _center = _position - (center - _position);
        _radius = (_center - _position).magnitude;
        _angle = Vector3.Angle(_position - center, _targetP - center);
        // Always +1 or -1, since Mathf.Sign returns 1 for 0. It picks the side of the heading
        // about world up.
        float direction = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(transform.forward, vector)));
        float signedAngle = _angle * direction;
        float positiveAngle = (signedAngle + 360) % 360;
        // A vector exactly along the heading skips the circle and returns the straight offset to
        // the target.
        if (vector.normalized != transform.forward.normalized)
        {
            Vector3 ni = _targetP - _position;
            Vector3 dir = ni.normalized;
            float distinWay = dir.magnitude * _vehicle.max_force;
            // Arc length over radius, in degrees. For example, max_force 100 and radius 50 give
            // about 114.6 degrees.
            float distAngle = Mathf.Rad2Deg * (distinWay / _radius);


            // Rotates the vehicle about the center; the offset from the current position is the
            // step along the circle.
            Vector3 vectorToSend = MathUtil.PointRotate(center, _position, signedAngle >= 0 ? distAngle : -distAngle);

            // A NaN x component returns zero, which Update then skips.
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
            if(!float.IsNaN(toRetorno_.x))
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
        // The centers of circles tangent to the heading lie along this perpendicular through the
        // vehicle.
        Vector3 p_dir = Quaternion.AngleAxis(90, Vector3.up) * transform.forward;
        Vector3 p_centro = (transform.position + _targetP) / 2f;
        // With p_centro, this forms the chord's perpendicular bisector; the intersection is
        // equidistant from the vehicle and the target.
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
            _targetP = Vector3.Scale(target.position, _vehicle.fixingVector);
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(_targetP, _position);
            // Grows with distance. For example, distance 10 and predictionFrames 0.5 give 5 frames
            // of extrapolation.
            float predictionFactor = _distance * predictionFrames;
            // targetP*(1+f) - prev*f equals targetP plus f times the last frame's motion. A
            // negative dot means the predicted point is on the far side of the vehicle from the
            // target, so the prediction is dropped. For example, vehicle at the origin, target
            // (10,0,0), previous (14,0,0) and f 5 predict (-10,0,0), so f becomes 0.
            if (Vector3.Dot(_targetP - _position, (_targetP * (1f + predictionFactor)) - (_previousTargetPosition * predictionFactor) - _position) < 0f)
            {
                predictionFactor = 0f;
            }

            if (infiniteRange || _distance <= range)
            {
                // The argument is the offset from the predicted target point to the vehicle;
                // negating the result steers away.
                _d_velocity = -GetTurningVector(_position + (_previousTargetPosition * predictionFactor) - (_targetP * (1f + predictionFactor)));
            }
            else
            {
                // Out of range, _d_velocity is cleared, so no evade force is applied.
                _d_velocity = Vector3.zero;
            }
            // Stored after use so the next frame's difference spans one frame. It starts as
            // Vector3.zero, so the first frame extrapolates from the origin.
            _previousTargetPosition = _targetP;

            // A zero step, whether out of range or from a NaN result, adds no force, so the
            // velocity is not damped toward zero.
            if (_d_velocity != Vector3.zero)
            {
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
