namespace Summoner
{
    /// <summary>
    /// Shape of an Obstacle; every obstacle is made as a Circle of its size.
    /// </summary>
    public enum ObstacleType
    {
        Circle,
    }
}
