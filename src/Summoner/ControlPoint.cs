using UnityEngine;

namespace Summoner
{
    /// <summary>
    /// A vertex of a laser beam: its rest position on the straight line, and TimeTill, which
    /// counts up to 1 before the vertex jitters again.
    /// </summary>
    public struct ControlPoint
    {
        public Vector3 Position;
        public float TimeTill;
    }
}
