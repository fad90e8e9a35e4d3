/*
 * Builds two steering groups from inspector data at start: ShipList01 ships join group 1 and
 * ShipList02 ships join group 2, each with its own size and the same four weighted behaviours.
 * Both groups share one optional containment area. Each group gets its own optional target, passed
 * with the matching group number. Obstacles come from plain positions and sizes rather than scene
 * objects, and ShipData and ObstacleData are serializable rows that can be edited in the
 * inspector.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Summoner
{
    public class ShipSteerTest : MonoBehaviour
    {
        public SteeringContainmentArea area;

        public Transform Target01;
        public Transform Target02;

        [SerializeField]
        public List<ShipData> ShipList01 = new List<ShipData>();
        public List<ShipData> ShipList02 = new List<ShipData>();

        [SerializeField]
        public List<ObstacleData> ObstacleList = new List<ObstacleData>();


        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < ShipList01.Count; i++)
            {
                // The third argument is the group number; it matches the group passed to SetTarget
                // for Target01 below.
                SteeringManager.instance.AddSteerObject(ShipList01[i].Ship.gameObject, ShipList01[i].Size, 1);

                SteeringManager.instance.AddSteerBehaviour(ShipList01[i].Ship.gameObject, SteerType.Wander, 0.3f);
                SteeringManager.instance.AddSteerBehaviour(ShipList01[i].Ship.gameObject, SteerType.Flocking, 0.7f);
                SteeringManager.instance.AddSteerBehaviour(ShipList01[i].Ship.gameObject, SteerType.Containment, 1f);
                SteeringManager.instance.AddSteerBehaviour(ShipList01[i].Ship.gameObject, SteerType.ObstacleAvoidance, 0.8f);
            }

            for (int i = 0; i < ShipList02.Count; i++)
            {
                SteeringManager.instance.AddSteerObject(ShipList02[i].Ship.gameObject, ShipList02[i].Size, 2);

                SteeringManager.instance.AddSteerBehaviour(ShipList02[i].Ship.gameObject, SteerType.Wander, 0.3f);
                SteeringManager.instance.AddSteerBehaviour(ShipList02[i].Ship.gameObject, SteerType.Flocking, 0.7f);
                SteeringManager.instance.AddSteerBehaviour(ShipList02[i].Ship.gameObject, SteerType.Containment, 1f);
                SteeringManager.instance.AddSteerBehaviour(ShipList02[i].Ship.gameObject, SteerType.ObstacleAvoidance, 0.8f);
            }

            if (area != null)
            {
                for (int i = 0; i < ShipList01.Count; i++)
                {
                    SteeringManager.instance.SetContainmentArea(area, ShipList01[i].Ship.gameObject);
                }

                for (int i = 0; i < ShipList02.Count; i++)
                {
                    SteeringManager.instance.SetContainmentArea(area, ShipList02[i].Ship.gameObject);
                }
            } 
            
            for (int i = 0; i < ObstacleList.Count; i++)
            {
                // Obstacles use their list index as ID and an empty name, so IDs here restart at
                // 0; facing is fixed to world forward and group to 0.
                SteeringManager.instance.AddObstacle(new Obstacle(i, string.Empty, ObstacleList[i].Position, Vector3.forward, 0, ObstacleList[i].Size));
            }

            if (Target01 != null)
            {
                // Built from Target01's position and forward at start; group 1 is passed both to
                // the object and to SetTarget.
                SteeringObject TargetObj01 = new SteeringObject(Target01.GetInstanceID(), Target01.name, Target01.position, Target01.forward, 1);
                SteeringManager.instance.SetTarget(TargetObj01, 1);
            }

            if (Target02 != null)
            {
                SteeringObject TargetObj02 = new SteeringObject(Target02.GetInstanceID(), Target02.name, Target02.position, Target02.forward, 2);
                SteeringManager.instance.SetTarget(TargetObj02, 2);
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }

    /// <summary>
    /// One inspector row per ship: the Transform whose GameObject is registered, and the size
    /// passed to AddSteerObject.
    /// </summary>
    [System.Serializable]
    public class ShipData
    {
        [SerializeField]
        public Transform Ship;

        [SerializeField]
        public float Size = 1f;
    }

    /// <summary>
    /// One inspector row per obstacle: a world position and the size given to the Obstacle
    /// constructor.
    /// </summary>
    [System.Serializable]
    public class ObstacleData
    {
        [SerializeField]
        public Vector3 Position = Vector3.zero;

        [SerializeField]
        public float Size = 1f;
    }
}
