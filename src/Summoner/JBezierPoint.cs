using System;
using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// One key point of a JBezierData path with its two handles, all in the same space. The
    /// curve arrives at the point through LeftHandlePosition and leaves it through
    /// RightHandlePosition.
    /// </summary>
    [Serializable]
    public class JBezierPoint
    {
        public Vector3 Position;
        public Vector3 LeftHandlePosition;
        public Vector3 RightHandlePosition;

        public JBezierPoint()
        {
        }

        public JBezierPoint(Vector3 position, Vector3 leftHandlePosition, Vector3 rightHandlePosition)
        {
            Position = position;
            LeftHandlePosition = leftHandlePosition;
            RightHandlePosition = rightHandlePosition;
        }
    }
}
