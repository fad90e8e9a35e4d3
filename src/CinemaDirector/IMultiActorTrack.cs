/*
 * Exposes the actors bound to a track as a list of Unity Transforms.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CinemaDirector
{
    /// <summary>
    /// 支持多个角色连接到轨道的接口
    /// </summary>
    public interface IMultiActorTrack
    {
        List<Transform> Actors { get; }
    }
}
