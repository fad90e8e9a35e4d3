/*
 * Each frame that neighbours are visible, combines three unit directions into one steering force
 * on currentForce: away from close neighbours, toward their mean position, and toward their mean
 * velocity. The directions are weighted, summed, masked by fixingVector and renormalized.
 */
using UnityEngine;

/// <summary>
/// Flocking behaviour.
/// </summary>
[RequireComponent(typeof(AISteering_Vehicle), typeof(AISteering_Vision))]
[AddComponentMenu("AISteering/Behaviours/Group/Flocking")]
public class AISteering_Flocking : MonoBehaviour
{
    #region public variables
    public float separationDistance = 1.5f;
    [Range(0, 1)]
    public float separationWeighting = 0.5f;
    [Range(0, 1)]
    public float alignmentWeighting;
    [Range(0, 1)]
    public float cohesionWeighting;
    [Range(1, 1)]
    public float weighting = 0.3f;
    #endregion

    #region private variables
    private AISteering_Vehicle _vehicle;
    private AISteering_Vision _vision;
    #endregion

    #region functions

    /// <summary>
    /// Alignment.
    /// </summary>
    private Vector3 Alignment()
    {
        Vector3 direction = Vector2.zero;
        foreach (AISteering_Vehicle veh in _vision.Neighbours)
        {
            direction += veh.velocity;
        }
        // Update calls this only when Neighbours.Count > 0, so the division is never by zero.
        direction = direction / _vision.Neighbours.Count;
        return (direction - _vehicle.velocity).normalized;
    }

    /// <summary>
    /// Cohesion.
    /// </summary>
    private Vector3 Cohesion()
    {
        Vector3 direction = Vector2.zero;
        foreach (AISteering_Vehicle veh in _vision.Neighbours)
        {
            direction += veh.GetVehiclePosition();
        }
        // Division binds first: the mean neighbour position minus this vehicle's position.
        direction = direction / _vision.Neighbours.Count - transform.position;
        return direction.normalized;
    }

    /// <summary>
    /// Separation.
    /// </summary>
    private Vector3 Separation()
    {
        Vector3 diff = Vector2.zero;
        foreach (AISteering_Vehicle veh in _vision.Neighbours)
        {
            Vector3 currentDiff = veh.GetVehiclePosition() - transform.position;
            float distance = currentDiff.sqrMagnitude;
            // Sums both radii and separationDistance, then compares squared values to avoid a
            // square root. For example, radii 10 and 10 with 1.5 give 21.5, so the limit is
            // 462.25.
            float maxDistace = veh.Radius + _vehicle.Radius + separationDistance;
            // distance > 0 skips coincident neighbours, which would otherwise divide by zero
            // below.
            if (distance > 0 && distance < maxDistace * maxDistace)
            {
                // Each close neighbour contributes a unit vector, so nearer ones weigh no more
                // than farther ones within range.
                diff += currentDiff / (currentDiff.magnitude);
            }
        }
        // Negated to point away; dividing by the count does not change the normalized direction.
        // The result is zero when no neighbour is close.
        return ((diff * -1) / _vision.Neighbours.Count).normalized;
    }

    /// <summary>
    /// Initialization.
    /// </summary>
    // Use this for initialization
    void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
        _vision = GetComponent<AISteering_Vision>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_vision.Neighbours.Count > 0)
        {
            // The final normalize means the three weightings set only the direction; the added
            // length is weighting. A zero sum adds nothing.
            _vehicle.currentForce += (Vector3.Scale((Separation() * separationWeighting + Cohesion() * cohesionWeighting + Alignment() * alignmentWeighting), _vehicle.fixingVector).normalized) * weighting;
        }
    }

    #endregion
}
