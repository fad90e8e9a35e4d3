using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Group/Follow Formation Object")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_FollowFormationObject : MonoBehaviour
{
    public AISteering_FormationObject formation;
    private Transform _formationPoint;

    // Variables for calculations
    private Vector3 _position;
    private AISteering_Vehicle _vehicle;
    private Vector3 _d_velocity;
    private float _distance;

    // Incorporate distance instead of putting distance in weighting
    public float slowingDistance = 0.5f;
    [Range(0f, 1f)]
    public float weighting = 1f;


    // Set formation position of gameObject if formation is set
    public void EnterFormation()
    {
        if (formation != null)
        {
            // The call returns null when every slot is taken, and Update then adds no force.
            _formationPoint = formation.EnterFormation(this);
        }
        else
        {
            UDebug.LogError(gameObject.name + " tried to enter formation without having\n a formation to join\n" +
                            "Try setting variable 'formation' first");
        }
    }

    // Set formation variables to null, leaving no formation
    private void LeaveFormation()
    {
        if (formation != null)
        {
            formation.LeaveFormation(this);
            formation = null;
            _formationPoint = null;
        }
        else
        {
            UDebug.LogError(gameObject.name + " tried to leave formation without having\n a formation to leave\n" +
                            "Try setting variable 'formation' first");
        }
    }

    // Set formation point to null, still tied to a formation
    private void LeaveFormationPoint()
    {
        if (formation != null)
        {
            // Unlike LeaveFormation, the formation reference is kept, so EnterFormation can rejoin
            // the same formation later.
            formation.LeaveFormation(this);
            _formationPoint = null;
        }
        else
        {
            UDebug.LogError(gameObject.name + " tried to leave formation without having\n a formation to leave\n" +
                            "Try setting variable 'formation' first");
        }
    }

    // Set formation position after a position has been vacataed in the formation list
    public void ResetFormationPosition(Transform newFormationPoint)
    {
        _formationPoint = newFormationPoint;
    }

    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();

        // Check formation isn't null and enter formation if required
        if (formation != null)
        {
            // The formation must build its point list in its own Start first. If it has not,
            // formationFollowers is still null at this point.
            _formationPoint = formation.EnterFormation(this);
        }
        else
        {
            UDebug.LogError(gameObject.name + " tried to enter formation without having\n a formation to join\n" +
                            "Try setting variable 'formation' first");
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // set up the formation info.
        if (_formationPoint != null)
        {
            // Get position that is formation point
            var targetP = Vector3.Scale(_formationPoint.position, _vehicle.fixingVector);

            // Calculate variables for this vehicle
            _position = Vector3.Scale(transform.position, _vehicle.fixingVector);
            _distance = Vector3.Distance(targetP, _position);

            // Work out the stearing vector.
            Vector3 desiredVelocity = targetP - _position;
            _d_velocity = desiredVelocity.normalized * _vehicle.max_force;

            // the the leader is very close then start applying some resistance
            if (_distance < slowingDistance)
            {
                // The scaling is linear; for example, 0.25 of 0.5 units away gives half of
                // max_force.
                _d_velocity = _d_velocity * _distance / slowingDistance;
            }

            // Set this vehicle to move towards a position (and apply weighting)
            _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
        }
    }
}
