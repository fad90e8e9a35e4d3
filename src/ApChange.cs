using UnityEngine;

/// <summary>
/// Ap变化
/// </summary>
public class ApChange
{
    /// <summary>
    /// 变化值
    /// </summary>
    public int value;
}
