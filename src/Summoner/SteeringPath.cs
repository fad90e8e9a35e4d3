/*
 * Holds path data. Nodes are stored relative to the owner and converted to world points on demand.
 * GetNextPathNode steps through node indices and uses pathType to decide what happens at the end
 * of the path. This behaviour adds no steering force itself.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringPath : SteeringBase
    {
        public float pathRadius;
        public PathTypes pathType;

        /// <summary>
        /// Authored node positions in the owner's frame.
        /// </summary>
        public Vector3[] localPathNodes = new Vector3[0];
        /// <summary>
        /// World nodes cached by the last GetPathNodeArray call; GetLength reports this array's
        /// length, so it is zero until that call.
        /// </summary>
        public Vector3[] pathNodes = new Vector3[0];

        public SteeringPath(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
        }

        public int GetLength()
        {
            return pathNodes.Length;
        }

        /// <summary>
        /// Before the last node, the direction is added. At or past the last node, OneWay stays on
        /// it, Loop goes back to 0, and Return goes to the node before last; with 5 nodes, index 4
        /// under Return gives 3. The result is clamped to the valid range, so stepping -1 from 0
        /// stays at 0.
        /// </summary>
        public int GetNextPathNode(int currentNode, int direction)
        {
            var nextNode = currentNode;
            if (currentNode < localPathNodes.Length - 1)
            {
                nextNode = currentNode + direction;
            }
            else if(currentNode >= localPathNodes.Length - 1)
            {
                if (pathType == PathTypes.OneWay)
                {
                    nextNode = localPathNodes.Length - 1;
                }
                else if(pathType == PathTypes.Loop)
                {
                    nextNode = 0;
                }

                if (pathType == PathTypes.Return)
                {
                    nextNode = localPathNodes.Length - 2;
                }
            }

            if (nextNode < 0) return 0;
            if (nextNode > localPathNodes.Length - 1) return localPathNodes.Length - 1;
            return nextNode;
        }

        public Vector3[] GetPathNodeArray()
        {
            // Rebuilt from the owner's current Position and Forward on every call, unscaled.
            pathNodes = new Vector3[localPathNodes.Length];
            for (var i = 0; i < localPathNodes.Length; i++)
            {
                pathNodes[i] = Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, localPathNodes[i]);
            }
            return pathNodes;
        }
    }
}
