namespace Summoner
{
    /// <summary>
    /// Steering behaviours a SteeringObject can hold, at most one of each. Members count from 0 in
    /// this order, so bit i of a SteeringFeature mask selects the i-th member.
    /// </summary>
    public enum SteerType
    {
        Seek,
        Evade,
        Follow,
        Pursuit,
        Wander,
        Separation,
        Cohesion,
        Aligment,
        Flocking,
        Avoid,
        ObstacleAvoidance,
        PathFollow,
        TetherToPoint,
        Containment,
        Formation,
        FormationFollower,
        DynamicFormation,
        DynamicFormationFollower,
    }
}
