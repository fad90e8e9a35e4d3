/*
 * A single scene-level MonoBehaviour that forwards agent, behaviour, target, leader, containment
 * and obstacle registration to one SteeringFeature, and advances that feature once per frame from
 * Update. Callers reach it through the static instance accessor, which creates the manager on
 * first use if the scene has none. Neighbour queries from other components also go through
 * GetNearActors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class SteeringManager : MonoBehaviour
    {
        private static SteeringManager _instance;
        /// <summary>
        /// Finds an existing manager in the scene, otherwise creates one on a new object, so this
        /// never returns null.
        /// </summary>
        public static SteeringManager instance
        {
            get
            {
                // Unity's overloaded equality treats a destroyed component as null, so a destroyed
                // manager is replaced here rather than returned.
                if (_instance == null)
                {
                    // Picks up a manager already placed in the scene before falling back to
                    // creating one.
                    _instance = FindObjectOfType<SteeringManager>();
                }
                if (_instance == null)
                {
                    var go = new GameObject("SteerManager");
                    _instance = go.AddComponent<SteeringManager>();
                }
                return _instance;
            }
        }
        /// <summary>
        /// All registered state lives in this object, and every public method below forwards to it,
        /// so it lasts only as long as this component.
        /// </summary>
        private SteeringFeature _feature = new SteeringFeature();

        public void AddSteerObject(GameObject go, float radius = 1.0f, int groupId = 0)
        {
            _feature.AddActor(go, radius, groupId);
        }
        public void RemoveSteerObject(GameObject go)
        {
            _feature.RemoveActor(go);
        }
        public void AddSteerBehaviour(GameObject go, SteerType steerType, float weighting = 1.0f)
        {
            _feature.AddSteeringBehaviour(go, steerType, weighting);
        }
        public void SetTarget(SteeringObject target, int groupId)
        {
            _feature.SetTarget(target, groupId);
        }
        public void SetLeader(GameObject go, int groupId)
        {
            _feature.SetLeader(go, groupId);
        }
        public void SetFollowLeader(GameObject leader, GameObject follower)
        {
            _feature.SetFollowLeader(leader, follower);
        }
        public void SetContainmentArea(SteeringContainmentArea area, GameObject go)
        {
            _feature.SetContainmentArea(area, go);
        }
        public void SetContainmentArea(SteeringContainmentArea area, int groupId)
        {
            _feature.SetContainmentArea(area, groupId);
        }
        /// <summary>
        /// SteeringVision calls this with its owner's ID, its vision distance plus the owner's
        /// size, and the owner's group, and the result can include the caller itself.
        /// </summary>
        public List<SteeringObject> GetNearActors(int id, float distance, int groupId = 0)
        {
            return _feature.GetNearActors(id, distance, groupId);
        }
        public void AddObstacle(Obstacle obstacle)
        {
            _feature.AddObstacle(obstacle);
        }
        public void RemoveObstacle(Obstacle obstacle)
        {
            _feature.RemoveObstacle(obstacle);
        }
        public List<Obstacle> GetObstacles()
        {
            return _feature.GetObstacle();
        }
        /// <summary>
        /// Unity calls this once per frame; it drives every registered agent.
        /// </summary>
        private void Update()
        {
            // Registered agents are stepped here, so they move only while this component is
            // enabled.
            _feature.Update();
        }
    }
}
