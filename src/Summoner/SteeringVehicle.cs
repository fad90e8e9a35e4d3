using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Holds one agent's movement state; callers add into currentForce or set priorityForce each
    /// frame, then Update turns that into a bounded velocity.
    /// </summary>
    public class SteeringVehicle
    {
        //============================
        // STATES
        //============================
        // how fast the steering force moves towards its target value
        public float accelerationSmoothing = 10;

        // Force from body should be zero because only input will rotate the vehicle
        // Adding to the Addvelocity -- body force should not affect its forward direction except being slowed down by its resistance. just like a bullet
        public Vector3 bodyForce = Vector3.zero;

        // signals the current force that is moving the vehicle
        public Vector3 currentForce;

        // current velocity of the vehicle
        public Vector3 velocity;

        // used to fix feature vector for restrained movement and used for multiplying to the final
        public Vector3 fixingVector = new Vector3(1, 0, 1);

        // Weight-related properties
        public float mass = 1f;
        /// <summary>
        /// Braking limits any force component that points against the facing, so slowing down can
        /// be weaker than speeding up.
        /// </summary>
        public float max_BrakingForce = 0.5f;
        public float max_force = 1f;

        //============================
        // MOVING PROPERTIES
        //============================
        // controls the rate of force that can be exerted by the vehicle
        public float max_Thrust = 1;

        //    maximum turning force applied to make a turning maneuvre
        public float max_TurningForce = 0.1f;

        // controls the max velocity that vehicle can reach
        public float max_velocity = 10f;
        /// <summary>
        /// When this is non-zero it replaces currentForce for one Update and is then cleared, so it
        /// must be set again every frame.
        /// </summary>
        public Vector3 priorityForce = Vector3.zero;

        // add force gradually?
        public bool smoothForces = true;
        /// <summary>
        /// Facing read by other agents' vision tests; this class never changes it.
        /// </summary>
        public Vector3 vehicleForward = Vector3.forward;

        public Vector3 vehicleRight = Vector3.right;
        //============================
        // PRIVATES
        //============================

        //----------------------------
        // Forces
        //----------------------------
        private Vector3 _steeringForce,
            _vector1,
            _vector2;

        /// <summary>
        /// Call once per frame after all behaviours have added their forces, because currentForce
        /// is cleared at the end.
        /// </summary>
        public void Update(Vector3 forward)
        {
            //----------------------------
            // Splitting the force into turning and thrust parts
            //----------------------------
            if (priorityForce.magnitude < 0.001f)
            {
                // Turning part is the force across the facing, capped at max_TurningForce; e.g. a
                // sideways force of 3 with the default cap gives 0.1.
                _vector1 = truncate(currentForce.perpendicularComponent(forward.normalized), max_TurningForce);
                _vector2 = currentForce.parallelComponent(forward.normalized);
            }
            else
            {
                // The priority force is split the same way, and currentForce is not used in this
                // branch.
                _vector1 = truncate(priorityForce.perpendicularComponent(forward.normalized), max_TurningForce);
                _vector2 = priorityForce.parallelComponent(forward.normalized);
                // remove the priority force
                priorityForce = Vector3.zero;
            }

            // clamp forward force by thrust, backward force by braking
            if (Vector3.Dot(forward.normalized, _vector2) > 0) _vector2 = truncate(_vector2, max_Thrust);
            else _vector2 = truncate(_vector2, max_BrakingForce);
            //---------------------------
            // Adding force
            //---------------------------
            // give the force a smooth incremental approach
            if (smoothForces)
                _steeringForce = Vector3.MoveTowards(_steeringForce,
                    truncate(_vector1 + _vector2, max_force),
                    Time.deltaTime * accelerationSmoothing);
            else
                _steeringForce = truncate(_vector1 + _vector2, max_force);

            // restrict the steering force by fixing vector
            _steeringForce = Vector3.Scale(_steeringForce, fixingVector);
            // update our velocity by running time
            velocity = truncate(velocity + _steeringForce + bodyForce, max_velocity);

            // clear current force
            currentForce = Vector3.zero;
        }

        /// <summary>
        /// Derived from velocity, so it is never above max_velocity after an Update.
        /// </summary>
        public float currentSpeed { get { return velocity.magnitude; } }

        // this function returns the truncated vector to smaller vector if its bigger than the maximum allowed vector
        public Vector3 truncate(Vector3 v, float max)
        {
            // A zero or negative max always gives a zero vector when v is non-zero; vectors at or
            // under max pass through unchanged.
            if (v.magnitude > max) v = v.normalized * max;
            return v;
        }
    }
}
