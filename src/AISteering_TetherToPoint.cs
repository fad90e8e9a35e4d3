/*
 * Pulls the vehicle back toward a fixed world point whenever it strays outside an allowed radius.
 * A range limit, arrival slowing and a choice between the normal and the priority force are all
 * optional.
 */
using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Tether to Point"), RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_TetherToPoint : MonoBehaviour
{
    public bool arrivalBehaviour = true;
    public float arrivalDistance = 3;
    public float allowedRadius; // The radius around the tether point that the agent is allowed to wander about
    public bool infiniteRange = true;
    public bool priority;
    public float range = 30f;

    [Range(0f, 1f)]
    public float weighting = 0.75f;

    public Vector3 tetherPoint = Vector3.zero;
    private AISteering_Vehicle _vehicle;

    private Vector3 _d_velocity;
    private float _distance;
    private Vector3 _position;
    private Vector3 _targetP;

    #region Init & Update

    //Standard Start function
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
    }

    //Std Update function
    private void Update()
    {
        _targetP = Vector3.Scale(tetherPoint, _vehicle.fixingVector);
        _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
        // Inside allowedRadius nothing is added, so the vehicle roams freely there.
        _distance = Vector3.Distance(_targetP, _position);

        // if you are not in the "ring of tether-ness"
        if ((_distance > allowedRadius))
        {
            // The desired velocity is the raw offset, not a normalized one, so the pull grows with
            // distance instead of being capped at max_force.
            if (infiniteRange || (_distance <= range))
            {
                // Work out the stearing vector.
                _d_velocity = _targetP - _position;
            }

            // With arrivalDistance 3 and a distance of 1.5, the offset is halved. This only takes
            // effect when allowedRadius is below arrivalDistance.
            if (arrivalBehaviour && (_distance < arrivalDistance))
            {
                _d_velocity = _d_velocity * _distance / arrivalDistance;
            }

            if (priority)
            {
                _vehicle.priorityForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
            else
            {
                _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
        }
    }

    private void OnDrawGizmos()
    {
        if (enabled)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, _targetP);
        }
    }

    /// <summary>
    /// Unlike _distance, this value is not passed through the fixing vector.
    /// </summary>
    public float Distance { get { return (tetherPoint - transform.position).magnitude; } }

    #endregion
}
