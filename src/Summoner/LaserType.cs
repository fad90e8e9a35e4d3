namespace Summoner
{
    /// <summary>
    /// How a laser beam is drawn between its two ends.
    /// </summary>
    public enum LaserType
    {
        /// <summary>
        /// A straight line.
        /// </summary>
        Straight,
        /// <summary>
        /// Inner vertices jitter sideways and along the beam, re-jittered at a rate set by the
        /// frequency curve.
        /// </summary>
        Shakewave,
    }
}
