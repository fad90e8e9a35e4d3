using System;
using UnityEngine;

[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Group/Follow Dynamic Formation")]
public class AISteering_FollowDynamicFormation : MonoBehaviour
{
    public float arrivalDistance = 3f;
    public AISteering_DynamicFormation formation;
    [HideInInspector]
    public int formationIndex = -1;
    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _targetP;
    [Range(0f, 1f)]
    public float weighting = 0.9f;
    private AISteering_Vehicle _vehicle;

    private Vector3 _center;
    private float _radius;
    private float _angle;

    /// <summary>
    /// Steers along a circle through the current position that is tangent to the forward direction
    /// and passes through the target, so the character turns rather than cutting straight across.
    /// </summary>
    private Vector3 GetTurningVector(Vector3 vector)
    {
        _center = GetCenter();
        _radius = (_center - _position).magnitude;

        _angle = Vector3.Angle((_position - _center), (_targetP - _center));

        float c = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(transform.forward, vector)));

        float angle = _angle * c;

        // Within 3 degrees of facing the target the circle is close to a straight line, so a plain
        // seek toward the target is used instead.
        if (Vector3.Angle(vector.normalized, transform.forward.normalized) > 3f)
        {
            // The normalized vector has length 1 here, so speed is just max_force, or 0 when the
            // character is already at the target.
            float speed = (_targetP - _position).normalized.magnitude * _vehicle.max_force;
            // Arc length over radius gives the turn angle for this frame; for example, speed 2 on
            // radius 4 gives 0.5 rad, about 28.6 degrees.
            float angularSpeed = (speed / _radius) * Mathf.Rad2Deg;
            Vector3 result = MathUtil.PointRotate(_center, _position, angle >= 0 ? angularSpeed : -angularSpeed);
            // A NaN result from the rotation is replaced by zero force rather than passed on to
            // the vehicle.
            return !float.IsNaN(result.x) ? result - _position : Vector3.zero;
        }
        else
        {
            Vector3 result = (_targetP - _position).normalized * _vehicle.max_force;
            return !float.IsNaN(result.x) ? result : Vector3.zero;
        }
    }

    /// <summary>
    /// The centre is where the perpendicular to forward meets the perpendicular bisector of the
    /// chord to the target. Both lines use a Y-axis rotation, so the geometry is planar.
    /// </summary>
    private Vector3 GetCenter()
    {
        Vector3 targetDir = Quaternion.AngleAxis(90, Vector3.up) * transform.forward;
        Vector3 midPoint = (transform.position + _targetP) / 2;
        Vector3 midPointDir = Quaternion.AngleAxis(90, Vector3.up) * (_targetP - transform.position).normalized;
        return MathUtil.GetIntersectionV(transform.position, targetDir, midPoint, midPointDir);
    }

    // Take myself off the formation list.
    public void LeaveFormation()
    {
        // The -1 index means this follower holds no slot, so there is nothing to release.
        if ((formationIndex != -1) && (formation != null))
        {
            formation.LeaveFormation(this);
            formationIndex = -1;
        }
    }

    // Take myself off the formation list.
    private void OnDestroy()
    {
        if ((formationIndex != -1) && (formation != null))
        {
            formation.LeaveFormation(this);
        }
    }

    // Set the formation to the passed in formation.
    public void SetFormationLeader(AISteering_DynamicFormation newFormation)
    {
        formation = newFormation;
        // The formation hands back the slot index that GetFormationPoint is later called with.
        formationIndex = formation.EnterFormation(this);
    }

    // Pass in a gameObject with a formation component to follow its formation positions. Must be called after your leader has been instantiated
    public void SetFormationLeader(GameObject leader)
    {
        formation = null;
        formation = leader.GetComponent<AISteering_DynamicFormation>();
        if (formation == null)
        {
            UDebug.LogError("The GameObject passed to " + gameObject.name + " as a formation does not have the" +
                            "AISteering_DynamicFormation.cs script attached");
            return;
        }
        formationIndex = formation.EnterFormation(this);
    }

    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
    }

    // Update is called once per frame
    private void Update()
    {
        // set up the formation info.
        if (formation != null)
        {
            // The slot point is read every frame, so it follows the formation as the formation
            // moves or reorders. It is passed through the fixing vector, as the own position is.
            _targetP = Vector3.Scale(formation.GetFormationPoint(formationIndex), _vehicle.fixingVector);

            // set up values
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(_targetP, _position);

            // Work out the stearing vector.
            if (_distance < arrivalDistance)
            {
                // Inside arrivalDistance the force scales down linearly; for example, 1.5 of 3
                // units away gives half strength.
                _d_velocity = GetTurningVector(_targetP - _position) * _distance / arrivalDistance;
            }
            else
            {
                _d_velocity = GetTurningVector(_targetP - _position);
            }


            // try to stop weaving
            float angle = Vector3.Dot((_targetP - _position), transform.forward);
            // The sign of this dot product shows whether the slot is in front of the character. No
            // force is added when the slot is behind, which stops weaving back and forth around
            // it.
            if (angle > 0)
            {
                _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
        }
    }
}
