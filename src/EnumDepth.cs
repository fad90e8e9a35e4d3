/// <summary>
/// UI root layer passed to SetVisible; UIManager holds two roots, 0 and 1.
/// </summary>
public enum EnumDepth
{
    /// <summary>
    /// The upper root, drawn over the blurred layer 0.
    /// </summary>
    DEPTH_1 = 1,
}
