/*
 * A leader behaviour that keeps a list of followers and an array of slot offsets laid out in its
 * own frame as a line, box, triangle, arrow, inverted arrow or circle. Joining and leaving change
 * the agent count and rebuild the offsets. Leaving also renumbers the followers whose index sits
 * above the removed one. Each update, followers pass their index to GetFormationPoint, which turns
 * the stored offset into a world point from the leader's current position and facing. The slots
 * therefore move with the leader without the offsets being recomputed.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using UnityEngine;

namespace Summoner
{
    public class SteeringDynamicFormation : SteeringBase
    {
        public List<SteeringFollowDynamicFormation> formationFollowers;
        public FormationTypes formationType;
        public Vector3 localOffset;
        /// <summary>
        /// Number of slots per row in the Box layout; the Box arithmetic divides by it.
        /// </summary>
        public int rowSize;

        /// <summary>
        /// Count kept alongside formationFollowers; it sets the length of _localFormationPoints and
        /// drives every layout.
        /// </summary>
        private int _numberAgents;
        /// <summary>
        /// Offsets in the leader's frame, one per agent, indexed by a follower's formationIndex.
        /// </summary>
        private Vector3[] _localFormationPoints;
        /// <summary>
        /// Spacing between neighbouring slots in every layout; in Circle it scales the rotated
        /// forward vector.
        /// </summary>
        public float distanceBetweenAgents = 1.0f;

        public SteeringDynamicFormation(SteeringVehicle vehicle, SteeringVision vision, float weighting = 1.0f) : base(vehicle, vision, weighting)
        {
            formationFollowers = new List<SteeringFollowDynamicFormation>();
        }

        /// <summary>
        /// Returns the new follower's slot, which is the count minus one after the increment, so
        /// the first joiner gets 0 and the third gets 2.
        /// </summary>
        public int EnterFormation(SteeringFollowDynamicFormation follower)
        {
            follower.Formation = this;
            follower.SetFormationLeader(this);
            formationFollowers.Add(follower);
            _numberAgents++;
            RecalculateFormationPoints();
            return _numberAgents - 1;
        }

        /// <summary>
        /// formationIndex must lie between 0 and count minus one; the offset is placed unscaled
        /// using the leader's Position and Forward.
        /// </summary>
        public Vector3 GetFormationPoint(int formationIndex)
        {
            return Vector3Util.TransformPointUnscaled(Self.Position, Self.Forward, _localFormationPoints[formationIndex]);
        }

        public void LeaveFormation(SteeringFollowDynamicFormation follower)
        {
            follower.LeaveFormation();
            RecalculateFormationIndices(follower.formationIndex);
            formationFollowers.Remove(follower);
            _numberAgents--;

            // With no agents left, the offsets are not rebuilt.
            if (_numberAgents > 0)
            {
                RecalculateFormationPoints();
            }
        }

        /// <summary>
        /// Walks the followers in list order and pulls down each one whose index is one above the
        /// gap, then moves the gap up. For example, removing index 1 from 0, 1, 2, 3 turns 2 into 1
        /// and then 3 into 2. This relies on the list being ordered by index, as EnterFormation
        /// appends followers.
        /// </summary>
        private void RecalculateFormationIndices(int removedIndex)
        {
            foreach (SteeringFollowDynamicFormation formationFollower in formationFollowers)
            {
                if (formationFollower.formationIndex == removedIndex + 1)
                {
                    formationFollower.formationIndex--;
                    removedIndex++;
                }
            }
        }

        public void RecalculateFormationPoints()
        {
            // Arrow, InvertedArrow, Circle and the default case use this allocation; the default
            // case leaves every offset at zero.
            _localFormationPoints = new Vector3[_numberAgents];

            switch (formationType)
            {
                case FormationTypes.Line:
                    // Line: centres the row on localOffset along vehicleRight; with 3 agents and
                    // spacing 1, width is 1 and the slots sit at -1, 0 and 1.
                    var width = 0.5f * (_numberAgents - 1) * distanceBetweenAgents;
                    _localFormationPoints = new Vector3[_numberAgents];
                    for (var i = 0; i < _localFormationPoints.Length; i++)
                    {
                        _localFormationPoints[i] = localOffset + Vehicle.vehicleRight * (-width + distanceBetweenAgents * i);
                    }

                    break;
                case FormationTypes.Box:
                    // Box: rows of rowSize slots, stacked back from the front. numCols is the
                    // number of rows, rounded up, and depth centres them front to back.
                    var width2 = 0.5f * (rowSize - 1) * distanceBetweenAgents;
                    var numCols = (_numberAgents + rowSize - 1) / rowSize;
                    var depth = 0.5f * (numCols - 1) * distanceBetweenAgents;
                    _localFormationPoints = new Vector3[_numberAgents];
                    for (var i = 0; i < _localFormationPoints.Length; i++)
                    {
                        // For non-negative i this is i / rowSize, the row, and i - index*rowSize
                        // is the column. With rowSize 3, 7 agents and spacing 1, agent 4 is in row
                        // 1, column 1, at right 0 and forward 0.
                        var index = (i + rowSize) / rowSize - 1;
                        _localFormationPoints[i] = localOffset + Vehicle.vehicleRight * (-width2 + distanceBetweenAgents * (i - index * rowSize)) +
                                 Vehicle.vehicleForward * (depth - index * distanceBetweenAgents);
                    }

                    break;
                case FormationTypes.Triangle:
                    // Triangle: row i holds i+1 slots and totalRows is the last row index needed.
                    // 3 agents give 1 (rows of 1 and 2). 4 agents give 2, and the inner loop stops
                    // once all 4 slots are filled.
                    var totalRows = (int) (0.5f * (Mathf.Pow(8 * _numberAgents - 7, 0.5f) - 1));
                    _localFormationPoints = new Vector3[_numberAgents];
                    var row = 0;

                    for (var i = 0; i <= totalRows; i++)
                    {
                        for (var j = 0; j <= i; j++)
                        {
                            if (row == _numberAgents) break;
                            // Each row is centred across vehicleRight, and rows step back by the
                            // spacing from a front row placed half the total height forward.
                            var width3 = 0.5f * i * distanceBetweenAgents;
                            _localFormationPoints[row] = localOffset + Vehicle.vehicleRight * (-width3 + distanceBetweenAgents * j) +
                                  Vehicle.vehicleForward * ((0.5f * totalRows - i) * distanceBetweenAgents);
                            row++;
                        }
                    }

                    break;
                case FormationTypes.Arrow:
                    // Arrow: agents spread across vehicleRight as in Line, while the forward
                    // offset drops by one spacing per step from the middle agent (integer
                    // _numberAgents / 2). With 5 agents and spacing 1, arrowWidth is 2, agent 2
                    // sits 1 forward, and agents 0 and 4 sit 1 back.
                    var arrowWidth = 0.5f * (_numberAgents - 1) * distanceBetweenAgents;
                    for (var i = 0; i < _localFormationPoints.Length; i++)
                    {
                        _localFormationPoints[i] = 
                            localOffset + Vehicle.vehicleForward * (0.5f * arrowWidth - Mathf.Abs(i - _numberAgents / 2) * distanceBetweenAgents) +
                            Vehicle.vehicleRight * (-arrowWidth + distanceBetweenAgents * i);
                    }

                    break;
                case FormationTypes.InvertedArrow:
                    // Mirror of Arrow: the middle agent is furthest back and the ends are forward.
                    var arrowWidth2 = 0.5f * (_numberAgents - 1) * distanceBetweenAgents;
                    for (var i = 0; i < _localFormationPoints.Length; i++)
                    {
                        _localFormationPoints[i] = 
                            localOffset + Vehicle.vehicleForward * (-0.5f * arrowWidth2 + Mathf.Abs(i - _numberAgents / 2) * distanceBetweenAgents) +
                            Vehicle.vehicleRight * (-arrowWidth2 + distanceBetweenAgents * i);
                    }

                    break;
                case FormationTypes.Circle:
                    // A single agent takes the leader's origin, without localOffset.
                    if (_numberAgents <= 1)
                    {
                        _localFormationPoints[0] = Vector3.zero;
                        return;
                    }

                    // Whole degrees per slot; 4 agents give 90.
                    var stepDegrees = 360 / _numberAgents;
                    for (var i = 0; i < _localFormationPoints.Length; i++)
                    {
                        // The Euler angles are the cross product of vehicleRight and
                        // vehicleForward scaled by step times i degrees. The rotated
                        // vehicleForward, times the spacing, is added to localOffset.
                        _localFormationPoints[i] = localOffset + Quaternion.Euler(Vector3.Cross(Vehicle.vehicleRight, Vehicle.vehicleForward) * stepDegrees * i) *
                                 Vehicle.vehicleForward * distanceBetweenAgents;
                    }

                    break;
                default:
                    return;
            }
        }
    }
}
