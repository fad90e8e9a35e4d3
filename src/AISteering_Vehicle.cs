/*
 * Moves a steering agent by consuming the forces that behaviours such as AISteering_Wander add to
 * currentForce (or a one-off priorityForce) once per frame in LateUpdate. The force is split into
 * a turning part and a forward or braking part against the vehicle's world forward direction, and
 * each part is capped. The capped force is masked to the free axes, added to velocity, and used to
 * move the object and turn it toward its heading on the Y axis. Start must fill fixingVector
 * before any force can pass, and both force fields are cleared after each frame.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Vehicle")]
public class AISteering_Vehicle : MonoBehaviour
{
    /// <summary>
    /// Summed by other components during Update and zeroed at the end of each LateUpdate, so it
    /// only ever holds one frame's forces.
    /// </summary>
    public Vector3 currentForce;
    public bool fixX;
    /// <summary>
    /// Multiplied component-wise into the steering force; an axis holding 0 receives no steering
    /// force.
    /// </summary>
    public Vector3 fixingVector;

    public bool fixY;
    public bool fixZ = true;
    public bool is2D = true;
    public float mass = 1f;
    public float max_BrakingForce = 0.005f;
    public float max_force = 1f;
    public float max_TurningForce = 0.33f;
    public float max_TurningSpeed = 1f;
    /// <summary>
    /// If its magnitude is 0.001 or more, it replaces currentForce for one frame and is then
    /// cleared.
    /// </summary>
    public Vector3 priorityForce;
    private float _radius = 1f;
    private Vector3 _steeringForce;
    public Vector3 vehicleForward = Vector3.forward;
    public Vector3 vehicleRight = Vector3.right;
    public Vector3 velocity;

    public float Radius
    {
        get { return _radius; }
        set { _radius = value; }
    }

    public float currentSpeed
    {
        get { return velocity.magnitude; }
    }

    public Vector3 GetVehiclePosition()
    {
        return transform.position;
    }

    private void LateUpdate()
    {
        Vector3 perp, par;

        // A near-zero priorityForce means no override, so the summed behaviour force is used.
        if (priorityForce.magnitude < 0.001f)
        {
            perp = truncate(currentForce.perpendicularComponent(transform.TransformDirection(vehicleForward)),
                max_TurningForce);
            par = currentForce.parallelComponent(transform.TransformDirection(vehicleForward));
        }
        else
        {
            perp = truncate(priorityForce.perpendicularComponent(transform.TransformDirection(vehicleForward)),
                max_TurningForce);
            par = priorityForce.parallelComponent(transform.TransformDirection(vehicleForward));
            priorityForce = Vector3.zero;
        }

        // A parallel part pointing along forward is treated as acceleration and capped at
        // max_force; a part pointing backwards is treated as braking and capped at the much
        // smaller max_BrakingForce (0.005 by default).
        if (Vector3.Dot(transform.TransformDirection(vehicleForward), par) > 0)
        {
            par = truncate(par, max_force);
        }
        else
        {
            par = truncate(par, max_BrakingForce);
        }

        _steeringForce = truncate(perp + par, max_force);
        _steeringForce = Vector3.Scale(_steeringForce, fixingVector);

        // max_force also caps the speed: with velocity (0.8,0,0) and steering (0.5,0,0) the sum of
        // 1.3 is cut to 1 when max_force is 1.
        velocity = truncate(velocity + _steeringForce, max_force);
        transform.position = transform.position + velocity * Time.deltaTime;

        // Skips turning when almost stopped, since FromToRotation toward a near-zero velocity has
        // no useful direction.
        if (velocity.magnitude > 0.001)
        {
            // Only the Y Euler angle of the rotation is kept, so the vehicle yaws toward its
            // velocity without pitching or rolling. The Lerp factor
            // Time.deltaTime*max_TurningSpeed makes the turn gradual.
            var look = Quaternion.FromToRotation(vehicleForward, velocity);
            transform.rotation = Quaternion.Lerp(transform.rotation,
                Quaternion.Euler(Vector3.Scale(look.eulerAngles, new Vector3(0, 1, 0))),
                Time.deltaTime*max_TurningSpeed);
        }

        currentForce = Vector3.zero;
    }

    private void Start()
    {
        // The flags are checked in the order X, Y, Z and only the first set one zeroes its axis.
        // If is2D is set but no flag is, fixingVector keeps its inspector value.
        if (is2D)
        {
            if (fixX) fixingVector = new Vector3(0f, 1f, 1f);
            else
                if (fixY) fixingVector = new Vector3(1f, 0f, 1f);
                else
                    if (fixZ) fixingVector = new Vector3(1f, 1f, 0f);
        }
        else
            fixingVector = Vector3.one;
    }


    /// <summary>
    /// Keeps the direction and shortens only vectors longer than max: (3,4,0) with max 1 becomes
    /// (0.6,0.8,0).
    /// </summary>
    public Vector3 truncate(Vector3 v, float max)
    {
        if (v.magnitude > max) v = v.normalized*max;
        return v;
    }
}
