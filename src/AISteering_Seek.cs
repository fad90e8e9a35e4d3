/*
 * Adds a force that steers the vehicle toward a target transform. It can be limited to a range and
 * can slow down inside an arrival distance.
 */
using System;
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Seek")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_Seek : MonoBehaviour
{
    public bool arrivalBehaviour;
    public float range;

    public Transform target;
    public float arrivalDistance = 10;
    public bool infiniteRange = true;

    [Range(0f, 1f)]
    public float weighting = 0.7f;

    //Internal Variables
    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _targetP;

    // Vehicle Component
    private AISteering_Vehicle _vehicle;

    #region Init & Update

    //Standard Start function
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
    }

    //Std Update function
    private void Update()
    {
        // The aim point sits two vehicle radii short of the target, on the side facing this
        // vehicle, so the vehicle heads for a spot before the target rather than onto it.
        if (target != null)
        {
            // Non Map axis DYNAMIC SEEK CODE
            _targetP = Vector3.Scale(target.position + ((transform.position - target.position).normalized * _vehicle.Radius * 2), _vehicle.fixingVector);
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(_targetP, _position);

            if (infiniteRange || (_distance <= range))
            {
                Vector3 desiredVelocity = _targetP - _position;
                _d_velocity = desiredVelocity.normalized * _vehicle.max_force;
            }

            // Arrival scales the speed down linearly. At distance 5 with arrivalDistance 10, the
            // desired velocity is halved.
            if (arrivalBehaviour && (_distance < arrivalDistance))
            {
                _d_velocity = _d_velocity * _distance / arrivalDistance;
            }

            _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
        }
    }

    /// <summary>
    /// Reads the positions stored by the last Update, so it returns zero until Update has run with
    /// a target.
    /// </summary>
    public float Distance { get { return (_targetP - _position).magnitude; } }

    private void OnDrawGizmos()
    {
        if (enabled)
        {
            Gizmos.color = Color.green;
            // Draws toward the last computed aim point, which stays at the origin until Update has
            // run.
            Gizmos.DrawLine(transform.position, _targetP);
        }
    } 

    #endregion
}
