/*
 * Steers toward one node of a SteeringPath at a time, with positions passed through the vehicle's
 * fixing vector. The node array is cached when a path is set. Each Update advances the node index
 * once the unit is within pathRadius of the current node. Return paths flip the walking direction
 * at either end. With arrivalBehaviour, a OneWay path stops advancing at its last node and slows
 * to a halt there.
 */
#pragma warning disable 1591
using UnityEngine;

namespace Summoner
{
    public class SteeringPathFollow : SteeringBase
    {
        private int _currentNode;
        /// <summary>
        /// Step sign passed to GetNextPathNode: 1 walks forward and -1 walks backward. Only Return
        /// paths change it.
        /// </summary>
        private int _direction = 1;

        private Vector3 _velocity;
        public bool arrivalBehaviour;
        public float arrivalDistance;

        private float _dist;
        private Vector3[] _pathNodes;

        private Vector3 _position;
        public SteeringPath path;

        private Vector3 _targetNode;

        public SteeringPathFollow(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1f) : base(vehicle, vision, weighting)
        {
            if (path != null)
            {
                _pathNodes = path.GetPathNodeArray();
            }
        }

        /// <summary>
        /// Restarts at node 0 walking forward, and caches the node array that Update indexes.
        /// </summary>
        public void SetNewPath(SteeringPath newPath)
        {
            path = newPath;
            _currentNode = 0;
            _direction = 1;
            _pathNodes = path.GetPathNodeArray();
        }

        public override void Update()
        {
            if (path != null)
            {
                _position = Vector3.Scale(Self.SelfPosition, Vehicle.fixingVector);
                _targetNode = Vector3.Scale(_pathNodes[_currentNode], Vehicle.fixingVector);
                var to = _targetNode - _position;
                _velocity = to.normalized * Vehicle.max_velocity;
                // The direction is flipped before the advance check, so the step requested at
                // either end points back into the path.
                if (path.pathType == PathTypes.Return)
                {
                    if (_currentNode == 0 && _direction == -1)
                    {
                        _direction = 1;
                    }

                    if (_currentNode == _pathNodes.Length - 1 && _direction == 1)
                    {
                        _direction = -1;
                    }
                }


                // Here the index stops advancing and the speed ramps down instead. At half of
                // arrivalDistance the desired speed is half of max.
                if (arrivalBehaviour && path.pathType == PathTypes.OneWay &&  _currentNode == _pathNodes.Length - 1)
                {
                    _dist = Vector3.Distance(_targetNode, _position);
                    if (_dist < arrivalDistance)
                    {
                        _velocity = _velocity * _dist / arrivalDistance;
                    }
                }
                else
                {
                    if (Vector3.Distance(_targetNode, _position) <= path.pathRadius)
                    {
                        // The new node becomes the target only on the next frame. This frame still
                        // steers at the reached node.
                        _currentNode = path.GetNextPathNode(_currentNode, _direction);
                    }
                }

                Vehicle.currentForce += (_velocity - Vehicle.velocity) * weighting;
            }
        }
    }
}
