using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// Finds same-group agents near the owner that pass a forward dot-product test; the list is
    /// rebuilt on every read.
    /// </summary>
    public class SteeringVision
    {
        private SteeringObject _actor;

        //keep this for later neighbours
        private List<SteeringObject> neighbourList;

        //----------------------------
        // Quick 3D vision
        //----------------------------

        private SteeringVehicle _vehicle;
        /// <summary>
        /// Cached once in the constructor, so changing visionAngle later has no effect; 270 degrees
        /// gives 1 - 2 * 0.75 = -0.5.
        /// </summary>
        private float _sinVisionAngle;

        //The angle of view
        [Range(0.0f, 360f)]
        public float visionAngle = 270;

        public float visionDistance = 3.0f;

        /// <summary>
        /// actor must not be null: its ID, Size and GroupID are read on every neighbour query.
        /// </summary>
        public SteeringVision(SteeringVehicle vehicle, SteeringObject actor)
        {
            _vehicle = vehicle;
            neighbourList = new List<SteeringObject>();
            // save calculation
            _sinVisionAngle = 1 - 2 * (visionAngle / 360.0f);
            _actor = actor;
        }

        //============================
        // 3D VISION
        //============================
        // Find the neighbours for 3D vision
        private void GetNeighbours3D()
        {
            // The search radius adds the owner's size, e.g. 3.0 + 1.0 = 4.0 for the defaults.
            List<SteeringObject> actors = SteeringManager.instance.GetNearActors(_actor.ID,
                visionDistance + _actor.Size, _actor.GroupID);
            neighbourList.Clear();
            // check 3D field vision
            for (int i = 0; i < actors.Count; ++i) TestNeighbour(actors[i]);
        }

        // test neighbour to see if they are within our field vision based on dot product -- forward dot with neighbour direction
        private void TestNeighbour(SteeringObject steerObj)
        {
            // Skips the owner itself, which GetNearActors also returns since its distance is zero.
            if (steerObj != null && steerObj.ID != _actor.ID)
            {
                // determine whether neighbour is within our vision field
                Vector3 diff = steerObj.SelfPosition - _actor.SelfPosition;
                // The dot uses the owner's vehicleForward against the direction from the owner
                // to the neighbour.
                if (Vector3.Dot(_actor.Vechicle.vehicleForward, diff.normalized) > _sinVisionAngle) neighbourList.Add(steerObj);
            }
        }

        public SteeringObject Actor => _actor;

        /// <summary>
        /// Each read queries the manager and refills the same list, so a held reference changes on
        /// the next read.
        /// </summary>
        public List<SteeringObject> Neighbours
        {
            get
            {
                GetNeighbours3D();
                return neighbourList;
            }
        }
    }
}
