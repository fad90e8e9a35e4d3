/// <summary>
/// UI layer numbers for UIManager calls that take an int layer.
/// </summary>
public static class ActType
{
    /// <summary>
    /// Layer 0, the normal root.
    /// </summary>
    public const int Normal = 0;
}
