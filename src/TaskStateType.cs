/// <summary>
/// task_info.status, in the order TaskUI draws it: 0 time button, 1 progress, 2 claim, 3 mask.
/// </summary>
public enum TaskStateType
{
    /// <summary>
    /// 未接受
    /// </summary>
    NewTaskStateType = 0,
    /// <summary>
    /// 已接受 未完成
    /// </summary>
    UnFinishStateType = 1,
    /// <summary>
    /// 未奖励
    /// </summary>
    AwardTaskStateType = 2,
    /// <summary>
    /// 关闭
    /// </summary>
    FinishTaskStateType = 3,
}
