/*
 * Keeps the vehicle inside an AISteering_ContainmentArea box. It predicts where the current
 * velocity carries the vehicle after predictionTime and checks that point against the box's
 * local-space corners. A predicted point outside the box produces a unit push back along one axis
 * and raises onCrossBorder. The push goes into the vehicle's priorityForce when priority is set,
 * otherwise into currentForce.
 */
using UnityEngine;
using System;

/// <summary>
/// Containment behaviour for AIS.
/// </summary>
[AddComponentMenu("AISteering/Behaviours/Individual/Containment")]
[RequireComponent(typeof(AISteering_Vehicle))]
public class AISteering_Containment : MonoBehaviour {
    #region public variables

    public AISteering_ContainmentArea area;
    public float predictionTime;
    [Range(0, 1f)]
    public float weighting;

    #endregion

    #region private variables
    private Vector3 _force;
    private Vector3 _localSpaceFuturePosition;
    private AISteering_Vehicle _vehicle;
    #endregion

    public Action onCrossBorder;

    #region Functions
    private float _radius;

    public float containmentForce = 0.75f;
    public bool priority = true;

    // Use this for initialization
    void Start()
    {
        _vehicle = GetComponent<AISteering_Vehicle>();
       // Half the distance between the area's two world-space corners, measured in the XZ plane
       // only. An area must be assigned before Start.
       _radius= Vector3.Distance(new Vector3(area.Top_Right_Front.x, 0, area.Top_Right_Front.z), 
           new Vector3(area.Bottom_Left_Back.x, 0, area.Bottom_Left_Back.z)) / 2;
    }

	// Update is called once per frame
	void Update () {

        // With no area assigned, no force is applied.
        if (area == null) return;

        // Converts the predicted world point into the area's local space so it can be compared
        // with the local corner fields. For example, velocity (2,0,0) and predictionTime 3 look 6
        // units ahead.
        _localSpaceFuturePosition = area.transform.InverseTransformPoint(transform.position + (_vehicle.velocity * predictionTime));

        // Bounds are tested in the order +x, -x, +y, -y, +z, -z. A point outside on both x and z
        // is corrected on x only this frame.
        Vector3 retorno = Vector3.zero;
        //If fails along one axis, calculate new force but just for that one axis (gets shorter pass solution) - so it does not affect overall trajectory 
        if (_localSpaceFuturePosition.x > area.localSpace_top_right_front.x)
        {
            retorno += new Vector3(-1, 0, 0);
            // The callback fires on every frame that the prediction is outside, not just on the
            // first crossing.
            if (onCrossBorder != null)
                onCrossBorder();
        }
        else if (_localSpaceFuturePosition.x < area.localSpace_bottom_left_back.x)
        {
            retorno += new Vector3(1, 0, 0);
            if (onCrossBorder != null)
                onCrossBorder();
        }
        else if (_localSpaceFuturePosition.y > area.localSpace_top_right_front.y)
        {
            retorno += new Vector3(0, -1, 0);
            if (onCrossBorder != null)
                onCrossBorder();
        }
        else if (_localSpaceFuturePosition.y < area.localSpace_bottom_left_back.y)
        {
            retorno += new Vector3(0, 1, 0);
            if (onCrossBorder != null)
                onCrossBorder();
        }
        else if (_localSpaceFuturePosition.z > area.localSpace_top_right_front.z)
        {
            retorno += new Vector3(0, 0, -1);
            if (onCrossBorder != null)
                onCrossBorder();
        }
        else if (_localSpaceFuturePosition.z < area.localSpace_bottom_left_back.z)
        {
            retorno += new Vector3(0, 0, 1);
            if (onCrossBorder != null)
                onCrossBorder();
        }


        // Inside the box, retorno stays zero and its normalized form is zero, so nothing is added.
        if ((priority))
        {
            // Vehicle.Move adds priorityForce outside the max_velocity clamp, unless
            // flockAlignTotalForce >= 1.
            _vehicle.priorityForce += retorno.normalized * containmentForce * weighting;
        }
        else
        {
            _vehicle.currentForce += retorno.normalized * containmentForce * weighting;
        }

    }
    #endregion
}
