/*
 * Formation with a fixed list of slot offsets stored in its own frame. The indexer turns an offset
 * into a world point using the formation's current Position and Forward, and the setter converts a
 * world point back into an offset. Followers get slots in join order, so follower i holds slot i,
 * and the number of offsets sets the capacity.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class SteeringFormationObject : SteeringBase
    {
        public List<SteeringFollowFormationObject> formationFollowers;
        public List<Vector3> FormationPoints;

        public SteeringFormationObject(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
            FormationPoints = new List<Vector3>();
            formationFollowers = new List<SteeringFollowFormationObject>();
        }

        public Vector3 EnterFormation(SteeringFollowFormationObject follower)
        {
            // The next free slot is the current follower count.
            var count = formationFollowers.Count;
            if (count < FormationPoints.Count)
            {
                follower.Formation = this;
                follower.EnterFormation();
                formationFollowers.Add(follower);
                // Hands back a world point computed now; the follower keeps it until it is reset.
                return this[count];
            }

            // When every slot is taken, the follower gets Vector3.zero.
            UDebug.LogError("All formation points assigned to " + Self.Name);
            return Vector3.zero;
        }

        public void LeaveFormation(SteeringFollowFormationObject followerToBeRemoved)
        {
            if (formationFollowers.Contains(followerToBeRemoved))
            {
                var index = formationFollowers.IndexOf(followerToBeRemoved);
                followerToBeRemoved.LeaveFormation();
                formationFollowers.RemoveAt(index);
                // Followers after the removed one shift down a slot: with A, B and C in slots 0, 1
                // and 2, if B leaves, C is given the world point of slot 1.
                for (var i = index; i < formationFollowers.Count; i++)
                {
                    formationFollowers[i].ResetFormationPosition(this[i]);
                }
            }
            else
            {
                UDebug.LogError(followerToBeRemoved.Self.Name + " tried to leave formation: " + Self.Name + "but the agent \ndoes not belong to this formation");
            }
        }

        /// <summary>
        /// Reads and writes are unscaled, so offsets keep their length in world units.
        /// </summary>
        public Vector3 this[int index]
        {
            get => Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, FormationPoints[index]);
            set => FormationPoints[index] = Vector3Util.InverseTransformPointUnscaled(Self.Position, Self.Forward, value);
        }
    }
}
