/*
 * Defines a box in the GameObject's local space by two opposite corners, defaulting to the unit
 * cube centred on its origin. The world-space properties convert through the transform on get and
 * set. The setters clamp each local component so the lower corner stays at or below zero and the
 * upper corner at or above zero, keeping the local origin inside the box.
 */
using UnityEngine;

namespace Summoner
{
    public class SteeringContainmentArea : MonoBehaviour
    {
        public Vector3 localSpace_bottom_left_back = new Vector3(-0.5f, -0.5f, -0.5f);
        public Vector3 localSpace_top_right_front = new Vector3(0.5f, 0.5f, 0.5f);

        public Vector3 Bottom_Left_Back
        {
            get
            {
                return transform.TransformPoint(localSpace_bottom_left_back);
            }
            set
            {
                // Example: a world point that maps to local (0.3,-1,-2) is stored as (0,-1,-2),
                // since x may not be positive here.
                var value_local = transform.InverseTransformPoint(value);
                if (value_local.x > 0f)
                {
                    value_local = new Vector3(0f, value_local.y, value_local.z);
                }

                if (value_local.y > 0f)
                {
                    value_local = new Vector3(value_local.x, 0f, value_local.z);
                }

                if (value_local.z > 0f)
                {
                    value_local = new Vector3(value_local.x, value_local.y, 0f);
                }
                localSpace_bottom_left_back = value_local;
            }
        }

        public Vector3 Top_Right_Front
        {
            get
            {
                return transform.TransformPoint(localSpace_top_right_front);
            }
            set
            {
                // Mirrors the lower-corner setter: any negative local component becomes zero.
                var value_local = transform.InverseTransformPoint(value);
                if (value_local.x < 0f)
                {
                    value_local = new Vector3(0f, value_local.y, value_local.z);
                }

                if (value_local.y < 0f)
                {
                    value_local = new Vector3(value_local.x, 0f, value_local.z);
                }

                if (value_local.z < 0f)
                {
                    value_local = new Vector3(value_local.x, value_local.y, 0f);
                }
                localSpace_top_right_front = value_local;
            }
        }
    }
}
