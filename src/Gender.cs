/// <summary>
/// 角色的性别
/// </summary>
public enum Gender
{
    /// <summary>
    /// 未知，0
    /// </summary>
    UNKNOW = 0,

    /// <summary>
    /// 男，1
    /// </summary>
    MALE = 1,

    /// <summary>
    /// 女，2
    /// </summary>
    FEMALE = 2
};
