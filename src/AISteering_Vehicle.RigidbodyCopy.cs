using System;
using UnityEngine;

/// <summary>
/// This class is gonna be added to every object that you want to move, it's designed as simple as possible so you will have to extend it to work properly with all behaviours AIS has to offer.
/// </summary>

[RequireComponent(typeof(Rigidbody))]
public class AISteering_Vehicle : MonoBehaviour {

    #region Public variables

    [Tooltip("Maximum velocity for your vehicle.")]
    [Range(0,1000)]
    public float max_velocity = 100;

    [Tooltip("Maximun force that can be used by your behaciours.")]
    [Range(0, 1000)]
    public float max_force = 100;

    [Tooltip("Constraints on movement.")]
    public Vector3 fixingVector = new Vector3(1, 1, 1);

    [Tooltip("Determines if the vehicle needs to look forward.")]
    public bool LookDirection = false;

    [Tooltip("Radius of Vehicle")]
    public float Radius = 10f;

    #endregion

    #region Private variables

    [Tooltip("Current Vector being applyed via velocity.")]
    public Vector3 currentForce = new Vector3();

    [Tooltip("While Flocking and Aligning : Weightings of the forces applied.")]
    public float flockAlignTotalForce = 0;

    [Tooltip("2 Vectors (vehicles)")]
    protected Rigidbody _rigidbody;

    [Tooltip("Debug Mode")]
    protected Vector3 effector;

    [Tooltip("Priorities while Flocking and Aligning")]
    public Vector3 priorityForce;

    [Tooltip("Stores position which -->Sees<--.")]
    protected Vector3 vehiclePosition;

    #endregion

    #region Functions
    public Vector3 GetVehiclePosition()
    {
        return vehiclePosition;
    }

    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        _rigidbody.freezeRotation = true;

        currentForce = Vector3.zero;

        _rigidbody.velocity = Vector3.zero;
        _rigidbody.angularVelocity = Vector3.zero;
    }

    /// <summary>
    /// Returns vehicle velocity
    /// </summary>
    public virtual Vector3 velocity {
        get {
            return _rigidbody.velocity;
        }
        set {
            _rigidbody.velocity = value;
        }
    }

    /// <summary>
    /// Gets Wandering steering force. This requires at least version ^1.2 AIS_Wandering
    /// </summary>
    public virtual Vector3 wanderingForce {
        get {
            return priorityForce;
        }
    }

    /// <summary>
    /// Vehicle move function, with caps to the vector.
    /// </summary>
    public virtual void Move() {
        // At 1 or more, priorityForce is left out and only the clamped currentForce sets the
        // target velocity.
        if (flockAlignTotalForce >= 1)
        {
            // SmoothDamp with a 0.01 s smoothing time reaches the target velocity within a few
            // frames; effector carries its velocity between frames.
            _rigidbody.velocity = Vector3.SmoothDamp(_rigidbody.velocity, Vector3.ClampMagnitude(currentForce, max_velocity), ref effector, 0.01f);
        }
        else
        {
            // priorityForce is added after the clamp, so the target velocity can exceed
            // max_velocity by up to its magnitude.
            _rigidbody.velocity = Vector3.SmoothDamp(_rigidbody.velocity, priorityForce + Vector3.ClampMagnitude(currentForce, max_velocity), ref effector, 0.01f);
        }

        // Keeps the longest force seen so far, so a frame with zero force never leaves
        // LookRotation a zero vector once any force has been applied.
        if (currentForce.sqrMagnitude > vehiclePosition.sqrMagnitude)
        {
            vehiclePosition = currentForce;
        }
        if (LookDirection)
        {
            this.transform.rotation = Quaternion.LookRotation(vehiclePosition);
        }
        else
        {
            _rigidbody.rotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Move runs first so the facing below follows the velocity it has just set.
    /// </summary>
    protected virtual void Update() {
        Move();
        // Skipped at zero speed, since a zero forward vector cannot be turned into a rotation.
        if (_rigidbody.velocity.sqrMagnitude > 0)
        {
            transform.forward = _rigidbody.velocity;
        }
    }

    /// <summary>
    /// Sets vehicle velocity as priority.
    /// </summary>
    public virtual void SetAsPriority() {
        priorityForce = currentForce;
    }

    /// <summary>
    /// Gets vehicle forward.
    /// </summary>
    public Vector3 vehicleForward {
        get {
        return _rigidbody.transform.forward;
        }
    }

    /// <summary>
    /// Gets vehicle right.
    /// </summary>
    public Vector3 vehicleRight {
        get {
        return _rigidbody.transform.right;
        }
    }
    #endregion
}
