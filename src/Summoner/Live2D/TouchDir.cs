namespace Summoner.Live2D
{
    /// <summary>
    /// Drag direction that drives an InteractData part: only the drag distance along this
    /// direction, in screen pixels, raises its Step.
    /// </summary>
    public enum TouchDir
    {
        Up,
        Down,
        Left,
        Right,
    }
}
