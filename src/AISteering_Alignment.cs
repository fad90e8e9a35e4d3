/*
 * Each frame that the sibling vision component reports neighbours, steers the vehicle toward their
 * average velocity by adding a force to the vehicle's shared currentForce accumulator. That force
 * points along the difference between the neighbours' mean velocity and the vehicle's own
 * velocity, and is masked by fixingVector.
 */
using UnityEngine;

/// <summary>
/// Alignment behaviour for AIS.
/// </summary>
[AddComponentMenu("AISteering/Behaviours/Group/Alignment")]
[RequireComponent(typeof(AISteering_Vehicle), typeof(AISteering_Vision))]
public class AISteering_Alignment : MonoBehaviour
{

    #region public variables

    public float aligntmentForce = 1;

    [Range(0, 1)]
    public float weighting = 1;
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
        // Update calls this only when Neighbours.Count > 0, so the division here is never by zero.
        direction = direction / _vision.Neighbours.Count;
        return (direction - _vehicle.velocity).normalized;
    }

	// Use this for initialization
	void Start ()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
        _vision = GetComponent<AISteering_Vision>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (_vision.Neighbours.Count > 0)
        {
            // Scaling by fixingVector zeroes the constrained axes, and renormalizing gives a
            // length of exactly aligntmentForce * weighting (e.g. 1 * 0.5 = 0.5). If the masked
            // vector is zero, no force is added.
            _vehicle.currentForce += Vector3.Scale(Alignment(), _vehicle.fixingVector).normalized * aligntmentForce * weighting;
        }
    }
    #endregion
}
