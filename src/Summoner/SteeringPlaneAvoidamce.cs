/*
 * Keeps the agent above the horizontal plane at y = 0. Each update it rebuilds five feeler end
 * points 20 units out from the agent: one straight ahead, two turned 45 degrees each way about the
 * up axis, and two tilted 45 degrees each way about the right axis. Any end point below the plane
 * adds an upward force equal to its depth, so steeper dives push harder. The feelers are drawn for
 * debugging while the vehicle has any force.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class SteeringPlaneAvoidamce : SteeringBase
    {
        private List<Vector3> Feelers = new List<Vector3>();
        /// <summary>
        /// Plane through the origin with its normal pointing straight up.
        /// </summary>
        private Plane worldPlane = new Plane(new Vector3(0f, 1f, 0f), 0f);

        public SteeringPlaneAvoidamce(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision,
            weighting)
        {
        }

        private void MakeFeelers()
        {
            Feelers.Clear();
            var feelerLength = 20f;
            // Each feeler is built in local space and then placed with the agent's Position and
            // Forward, unscaled.
            var start = Vector3.forward * feelerLength;
            start = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, start);
            Feelers.Add(start);
            start = Vector3.forward * feelerLength;
            start = Quaternion.AngleAxis(45, Vector3.up) * start;
            start = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, start);
            Feelers.Add(start);
            start = Vector3.forward * feelerLength;
            start = Quaternion.AngleAxis(-45, Vector3.up) * start;
            start = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, start);
            Feelers.Add(start);
            start = Vector3.forward * feelerLength;
            start = Quaternion.AngleAxis(45, Vector3.right) * start;
            start = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, start);
            Feelers.Add(start);
            start = Vector3.forward * feelerLength;
            start = Quaternion.AngleAxis(-45, Vector3.right) * start;
            start = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, start);
            Feelers.Add(start);
        }

        public override void Update()
        {
            MakeFeelers();
            foreach (var feeler in Feelers)
            {
                // GetSide is true on the normal's side, so only points below the plane are
                // handled.
                if (worldPlane.GetSide(feeler) != true)
                {
                    // For example, a feeler tip at y = -3 adds a force of 3 straight up.
                    var distanceToPoint = Mathf.Abs(worldPlane.GetDistanceToPoint(feeler));
                    Vehicle.currentForce += worldPlane.normal * distanceToPoint;
                }

            }
            // Checks the vehicle's accumulated force, which may include what other behaviours
            // added.
            if (Vehicle.currentForce.magnitude > 0)
            {

                DrawFeelers();

            }
            
        }

        public void DrawFeelers()
        {
            foreach (var feeler in Feelers)
            {
                UDebug.DrawLine(Self.SelfPosition, feeler, Color.green);
            }
        }
    }
}
