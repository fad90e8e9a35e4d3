/*
 * A SteeringObject with a shape type, set to Circle by the constructor, and an Enabled flag that
 * starts true; all constructor arguments go unchanged to the base.
 */
using UnityEngine;

namespace Summoner
{
    public class Obstacle : SteeringObject
    {
        public ObstacleType type;
        public bool Enabled = true;

        public Obstacle(int id, string name, Vector3 position, Vector3 forward, int groupId = 0, float size = 1, System.Action<int, Vector3, Vector3> onMotionChanged = null)
            : base(id, name, position, forward, groupId, size, onMotionChanged)
        {
            type = ObstacleType.Circle;
        }
    }
}
