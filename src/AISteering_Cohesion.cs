/*
 * Each frame that the vision component reports neighbours, pulls the vehicle toward their average
 * position. It does this by adding to the vehicle's currentForce a unit direction masked by
 * fixingVector and scaled by cohesionForce * weighting.
 */
using UnityEngine;

/// <summary>
/// Cohesion behaviour.
/// </summary>
[AddComponentMenu("AISteering/Behaviours/Group/Cohesion")]
[RequireComponent(typeof(AISteering_Vehicle), typeof(AISteering_Vision))]
public class AISteering_Cohesion : MonoBehaviour
{
    #region public variables

    public float cohesionForce = 1;

    [Range(1, 1)]
    public float weighting = 1;
    #endregion

    #region private variables
    private AISteering_Vehicle _vehicle;
    private AISteering_Vision _vision;
    #endregion

    #region functions

    /// <summary>
    /// Cohesion.
    /// </summary>
    private Vector3 Cohesion()
    {
        // Update calls this only when Neighbours.Count > 0, so the average below never divides by
        // zero.
        Vector3 direction = Vector2.zero;
        foreach (AISteering_Vehicle veh in _vision.Neighbours)
        {
            // Reads each neighbour's stored GetVehiclePosition value rather than its transform
            // position.
            direction += veh.GetVehiclePosition();
        }
        // Division binds before subtraction, giving the mean minus this vehicle's position. For
        // example, neighbours at (2,0,0) and (4,0,0) with self at (1,0,0) give (2,0,0).
        direction = direction / _vision.Neighbours.Count - transform.position;
        return direction.normalized;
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
            // Renormalizing after masking keeps the length at cohesionForce * weighting; a fully
            // masked direction adds nothing.
            _vehicle.currentForce += Vector3.Scale(Cohesion(), _vehicle.fixingVector).normalized * cohesionForce * weighting;
        }
    }

    #endregion
}
