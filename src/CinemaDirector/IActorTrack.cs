using UnityEngine;

namespace CinemaDirector
{
    /// <summary>
    /// 提供跟踪角色的默认结构。
    /// </summary>
    public interface IActorTrack
    {
        /// <summary>
        /// 获取跟踪轨道依附的角色。
        /// </summary>
        Transform Actor { get; }
    }
}
