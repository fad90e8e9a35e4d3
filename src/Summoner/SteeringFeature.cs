/*
 * Registers game objects as steering actors keyed by their Unity instance ID. It keeps one map to
 * each actor's SteeringObject and a matching map to the GameObject, plus a separate map of
 * obstacles. Update ticks every SteeringObject, and the callback handed to each one writes
 * position and forward back onto the stored transform. The group-wide setters treat group 0 as
 * matching every actor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class SteeringFeature
    {
        private Dictionary<int, SteeringObject> _id2steer =
            new Dictionary<int, SteeringObject>();
        private Dictionary<int, Obstacle> _id2obstacle =
            new Dictionary<int, Obstacle>();
        private Dictionary<int, GameObject> _id2obj =
            new Dictionary<int, GameObject>();

        //----------------------------
        // Actor management
        //----------------------------
        public void AddActor(GameObject go, float size, int groupId)
        {
            // A repeat add is ignored, so the actor keeps its first size, group and behaviours.
            if (!_id2steer.ContainsKey(go.GetInstanceID()))
            {

                // The GameObject is stored so that OnMotionChanged can find its transform by ID.
                _id2obj[go.GetInstanceID()] = go;
            _id2steer[go.GetInstanceID()] = new SteeringObject(
                go.GetInstanceID(), go.name,
                go.transform.position,
                go.transform.forward,
                groupId, size,
                OnMotionChanged);
    }
        }
        /// <summary>
        /// IDs missing from _id2obj, for example after RemoveActor, are ignored.
        /// </summary>
        private void OnMotionChanged(int id, Vector3 position, Vector3 forward)
        {
            if (_id2obj.ContainsKey(id))
            {
                _id2obj[id].transform.position = position;
                _id2obj[id].transform.forward = forward;
            }
        }
        public void RemoveActor(GameObject go)
        {
            // Both maps are cleared together so the callback cannot reach a removed object.
            if (_id2steer.ContainsKey(go.GetInstanceID()))
            {
                _id2steer.Remove(go.GetInstanceID());
                _id2obj.Remove(go.GetInstanceID());
            }
        }
        /// <summary>
        /// Does nothing for a GameObject that was never added with AddActor.
        /// </summary>
        public void AddSteeringBehaviour(GameObject go, SteerType steerType, float weighting = 1.0f)
        {
            if (_id2steer.ContainsKey(go.GetInstanceID()))
            {
                _id2steer[go.GetInstanceID()].AddSteeringBehaviour(steerType, weighting);
            }
        }
        /// <summary>
        /// For example, SetTarget(t, 0) retargets every actor, while SetTarget(t, 2) only changes
        /// actors in group 2.
        /// </summary>
        public void SetTarget(SteeringObject target, int groupId)
        {
            foreach (var kv in _id2steer)
            {
                if (kv.Value.GroupID == groupId || groupId == 0)
                    kv.Value.SteerTarget = target;
            }
        }
        public void SetLeader(GameObject go, int groupId)
        {
            foreach (var kv in _id2steer)
            {
                // The leader is skipped so it is never made to follow itself.
                if (kv.Key == go.GetInstanceID())
                    continue;

                // The leader must already be registered whenever another actor matches, or the
                // dictionary indexer throws.
                if (kv.Value.GroupID == groupId || groupId == 0)
                    kv.Value.Leader = _id2steer[go.GetInstanceID()];
            }
        }
        /// <summary>
        /// Links a single follower; nothing changes unless both objects are registered.
        /// </summary>
        public void SetFollowLeader(GameObject leader, GameObject follower)
        {
            if (_id2steer.ContainsKey(leader.GetInstanceID()) &&
                _id2steer.ContainsKey(follower.GetInstanceID()))
            {
                _id2steer[follower.GetInstanceID()].Leader = _id2steer[leader.GetInstanceID()];
            }
        }
        public void SetContainmentArea(SteeringContainmentArea area, GameObject go)
        {
            if (_id2steer.ContainsKey(go.GetInstanceID()))
            {
                _id2steer[go.GetInstanceID()].ContainmentArea = area;
            }
        }
        /// <summary>
        /// Group version of the per-object overload above; 0 applies the area to all actors.
        /// </summary>
        public void SetContainmentArea(SteeringContainmentArea area, int groupId)
        {
            foreach (var kv in _id2steer)
            {
                if (kv.Value.GroupID == groupId || groupId == 0)
                    kv.Value.ContainmentArea = area;
            }
        }
        public void AddObstacle(Obstacle obstacle)
        {
            // Obstacles are keyed by their own ID, and duplicates are ignored.
            if (!_id2obstacle.ContainsKey(obstacle.ID))
            {
                _id2obstacle[obstacle.ID] = obstacle;
            }
        }
        public void RemoveObstacle(Obstacle obstacle)
        {
            if (_id2obstacle.ContainsKey(obstacle.ID))
            {
                _id2obstacle.Remove(obstacle.ID);
            }
        }
        #region Private functions
        /// <summary>
        /// Bit i of mask selects the i-th enum name in declaration order, not by numeric value. For
        /// example, mask 5 (bits 0 and 2) returns the first and third members.
        /// </summary>
        private List<T> GetSteerTypeList<T>(int mask)
        {

            var names = Enum.GetNames(typeof(T));
            var values = new List<T>();

            for (int i = 0; i < names.Length; i++)
            {

                int mod = 1 << i;
                if ((mask & mod) != 0)
                {
                    values.Add((T)Enum.Parse(typeof(T), names[i]));
                }
            }
            return values;
        }
        #endregion




        public void Update()
        {
            // No actor may be added or removed during this loop, or enumerating the dictionary
            // throws.
            foreach (var kv in _id2steer)
            {
                kv.Value.Update();
            }
        }
        /// <summary>
        /// id must be registered. The result includes the asking actor itself, because its distance
        /// is 0, whenever distance is positive.
        /// </summary>
        public List<SteeringObject> GetNearActors(int id, float distance, int groupId)
        {
            var nearActors = new List<SteeringObject>();
            foreach (var kv in _id2steer)
            {
                if (groupId == 0)
                {
                    if (Vector3.Distance(_id2steer[id].Position, kv.Value.Position) < distance)
                        nearActors.Add(kv.Value);
                    continue;
                }

                if (kv.Value.GroupID == groupId && Vector3.Distance(_id2steer[id].Position, kv.Value.Position) < distance)
                {
                    nearActors.Add(kv.Value);
                }
            }
            return nearActors;
        }
        public List<Obstacle> GetObstacle()
        {
            // Returns a fresh list, so callers can change it without touching the registry.
            var list = new List<Obstacle>();
            foreach (var kv in _id2obstacle)
            {
                list.Add(kv.Value);
            }
            return list;
        }
    }
}
