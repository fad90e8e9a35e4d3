using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Individual/Follow Leader"), RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_FollowLeader : MonoBehaviour
{
    public GameObject leader;
    private Vector3 _d_velocity;

    // Leader variables
    private AISteering_Vehicle _leaderAgent;
    public float evadeAhead = 5f;

    public float followDistance = 5f; // distance behind leader to follow
    private AISteering_Vehicle _vehicle;
    public float slowingDistance = 2f; // until would you like it to slow down

    [Range(0f, 1f)]
    public float weighting = 1f;

    //Sets leader to null
    public void RemoveLeader()
    {
        leader = null;
        _leaderAgent = null;
    }

    //Sets a new leader character
    public void SetLeader(GameObject newleader)
    {
        leader = newleader;
        // If the leader has no vehicle component, _leaderAgent stays null and Update does nothing.
        _leaderAgent = leader.GetComponent<AISteering_Vehicle>();
        if (_leaderAgent == null)
        {
            UDebug.LogError("Leader object does not have AISteering_Vehicle script");
        }
    }

    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();

        // Sets up the leader assigned in the inspector
        if (leader != null)
        {
            _leaderAgent = leader.GetComponent<AISteering_Vehicle>();
            if (_leaderAgent == null)
            {
                UDebug.LogError("Leader object does not have AISteering_Vehicle script");
            }
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // make sure your leader has the proper component
        if (_leaderAgent != null)
        {
            // work out the points behind and ahead of the leader
            Vector3 leaderBehind = leader.transform.position + _leaderAgent.velocity.normalized * -followDistance;
            Vector3 leaderAhead = leader.transform.position + _leaderAgent.velocity.normalized * followDistance;
            if ((leaderAhead - transform.position).magnitude < evadeAhead)
            {
                // Pushes directly away from the point in front of the leader so the follower does
                // not block the leader's path.
                _d_velocity = -(leaderAhead - transform.position).normalized * _vehicle.max_force;
                _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
            else
            {
                Vector3 followPosition = leaderBehind - transform.position;
                float distance = followPosition.magnitude;
                followPosition.Normalize();

                //set intial velocity
                _d_velocity = followPosition * _vehicle.max_force;

                // the the leader is very close then start applying some resistance
                if (distance < slowingDistance)
                {
                    // Arrival damping; for example, 1 unit away with slowingDistance 2 gives half
                    // of max_force.
                    _d_velocity = _d_velocity * distance / slowingDistance;
                }

                _vehicle.currentForce += (_d_velocity - _vehicle.velocity) * weighting;
            }
        }
    }
}
