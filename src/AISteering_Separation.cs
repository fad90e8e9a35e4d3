using UnityEngine;

[AddComponentMenu("AISteering/Behaviours/Group/Separation"), RequireComponent(typeof(AISteering_Vehicle))]
[RequireComponent(typeof(AISteering_Vision))]
public class AISteering_Separation : MonoBehaviour
{
    public float separationDistance = 1;
    public float separationForce = 1;
    private AISteering_Vehicle _vehicle;

    private AISteering_Vision _vision;

    [Range(0f, 1f)]
    public float weighting = 1f;

    // Calculates the force of an agent from its neighbours. The force is strongest the closer you are to that neighbour.
    private Vector3 Separation()
    {
        Vector3 newPos = (Vector3) Vector2.zero;

        foreach (AISteering_Vehicle agent in _vision.Neighbours)
        {
            // work out difference (and the distance squared to try and get some speed
            Vector3 separate = agent.GetVehiclePosition() - transform.position;
            // Squared distance is compared against the squared threshold, which avoids a square
            // root for neighbours that are out of range.
            var distance = separate.sqrMagnitude;

            // if its within the minimum distance
            if ((distance > 0) && (distance < (separationDistance*separationDistance)))
            {
                newPos = newPos + (separate/separate.magnitude);
            }
        }

        // Dividing by the count does not change the direction, so the result is a unit vector, or
        // zero when no neighbour is near.
        return (-1*newPos/_vision.Neighbours.Count).normalized;
    }

    // Use this for initialization
    private void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
        _vision = GetComponent<AISteering_Vision>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Only run this when there are neighbours
        if (_vision.Neighbours.Count > 0)
        {
            _vehicle.currentForce += Vector3.Scale(Separation(), _vehicle.fixingVector).normalized*
                                     separationForce*weighting;
        }
    }
}
