/*
 * Spins the object every frame around one of its local axes at speed degrees per second, with the
 * axis chosen in the Inspector.
 */
using UnityEngine;

public class RotationByAxis : MonoBehaviour
{
    [SerializeField]
    enum Axis
    {
        Axis_X,
        Axis_Y,
        Axis_Z,
    }

    [SerializeField]
    private float speed;

    [SerializeField]
    private Axis axis;

    void Update()
    {
        Vector3 direction = Vector3.zero;
        // Scaled by frame time so the rate does not depend on frame rate; speed 90 gives a quarter
        // turn each second.
        float offset = speed * Time.deltaTime;
        switch (axis)
        {
            case Axis.Axis_X:
                direction = new Vector3 (offset, 0, 0);
                break;
            case Axis.Axis_Y:
                direction = new Vector3 (0, offset, 0);
                break;
            case Axis.Axis_Z:
                direction = new Vector3(0, 0, offset);
                break;
        }
        transform.Rotate(direction);
    }
}
