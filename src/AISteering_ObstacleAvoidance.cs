/*
 * Steers the vehicle sideways, away from the nearest neighbour that lies close to its forward
 * line, using the neighbour list from the vision component. Each frame the closest qualifying
 * neighbour adds to a push perpendicular to the vehicle's forward direction. That push builds up
 * over frames and fades by half on any frame where no neighbour qualifies. The result is added to
 * the vehicle's normal force or to its priority force.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Summoner;

[RequireComponent(typeof(AISteering_Vision))]
[RequireComponent(typeof(AISteering_Vehicle))]
[AddComponentMenu("AISteering/Behaviours/Individual/Obstacle Avoidance")]
public class AISteering_ObstacleAvoidance : MonoBehaviour
{
    public List<FeelerInfo> feelerInfos = new List<FeelerInfo>();

    public float avoidanceForce = 0.03f;
    public float maxAvoidanceForce = 0.03f;
    public LayerMask layer;

    [Range(0f, 1f)]
    public float weighting = 0.007f;

    public bool priority;
    private Vector3 _avoidance = Vector3.zero;
    private AISteering_Vehicle _vehicle;
    private AISteering_Vision _vision;
    private Vector3 _vehicleForward;

    //sets up initial variables
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
        _vision = GetComponent<AISteering_Vision>();
    }

    private void Update()
    {
        _vehicleForward = _vehicle.vehicleForward;

        Vector3 closestPointVector = Vector3.zero;

        // Only neighbours whose distance from the forward line is under the vision distance count.
        // Of those, the one with the shortest non-zero prediction vector wins.
        foreach (var agent in _vision.Neighbours)
        {
            if (Vector3Util.GetDistanceFromPointToVector(_vehicle.GetVehiclePosition(), _vehicleForward, agent.GetVehiclePosition())
                < _vision.visionDistance)
            {
                Vector3 closestVectorPoint =
                    Vector3Util.NearestPointOnFiniteLine(_vehicle.GetVehiclePosition(), _vehicleForward, agent.GetVehiclePosition());
                Vector3 projectionPoint = agent.GetVehiclePosition() + (closestVectorPoint - agent.GetVehiclePosition()) * _vision.visionDistance;
                Vector3 predictionDifference = projectionPoint - _vehicle.GetVehiclePosition();

                // A zero closestPointVector means no candidate has been kept yet, so the first
                // non-zero prediction is taken.
                if ((predictionDifference.magnitude != 0) &&
                    (closestPointVector.magnitude == 0 || closestPointVector.magnitude > predictionDifference.magnitude))
                {
                    closestPointVector = predictionDifference;
                }
            }
        }

        if (closestPointVector.magnitude > 0.001f)
        {
            // Closer hits push harder. With avoidanceForce 0.03 and a prediction vector of length
            // 4, 0.03 / 2 = 0.015 is added along the sideways direction before the result is
            // truncated to maxAvoidanceForce.
            _avoidance += closestPointVector.perpendicularComponent(_vehicleForward)
                              .normalized*avoidanceForce/
                          Mathf.Pow(closestPointVector.magnitude, 0.5f);
            _avoidance = _vehicle.truncate(_avoidance.perpendicularComponent(_vehicleForward), maxAvoidanceForce);
        }
        else
        {
            // With nothing ahead the push decays. For example, 0.02 becomes 0.01 on the next
            // frame.
            _avoidance *= 0.5f;
        }

        if (!priority)
        {
            _vehicle.currentForce += Vector3.Scale(_avoidance, _vehicle.fixingVector) * weighting;
        }
        else
        {
            _vehicle.priorityForce += Vector3.Scale(_avoidance, _vehicle.fixingVector) * weighting;
        }
    }
}

[Serializable]
public class HitInfo
{
    public Vector3 hitPoint;
    public Vector3 vector;

    public HitInfo(Vector3 hitpoint, Vector3 vector)
    {
        hitPoint = hitpoint;
        this.vector = vector;
    }
}

[Serializable]
public class FeelerInfo
{
    public Vector3 offset = Vector3.zero;
    public Quaternion direction = Quaternion.identity;
    public float length = 1;

    public FeelerInfo()
    {
    }

    public FeelerInfo(Quaternion _dir, float _length, Vector3 _offset = default(Vector3))
    {
        direction = _dir;
        length = _length;
        offset = _offset;
    }
}
