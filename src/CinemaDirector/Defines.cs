using System;

namespace CinemaDirector
{
    /// <summary>
    /// All three follow the sender-plus-arguments event pattern. ShotBegins and ShotEnds share
    /// ShotEventArgs.
    /// </summary>
    public delegate void CutsceneHandler(object sender, CutsceneEventArgs e);

    public delegate void ShotBeginsEventHandler(object sender, ShotEventArgs e);

    public delegate void ShotEndsEventHandler(object sender, ShotEventArgs e);

    /// <summary>
    /// 决定一个Cutscene何时开始播放。
    /// 
    /// 注意:
    /// 考虑这样同时启用竞争Cutscene的优先级。
    /// </summary>
    public enum StartMethod
    {
        /// <summary>
        /// 开始时播放.
        /// 
        /// 注意:
        /// Cutscene可能播放开始，但OnCutsceneStart方法不会被调用直到优化开始触发器存在或直到Play方法被调用。
        /// </summary>
        OnStart,

        /// <summary>
        /// 当触发器存在时播放.
        /// </summary>
        OnTrigger,

        /// <summary>
        /// 当触发器存在并且Activator Key被按下时开始播放.
        /// </summary>
        OnTriggerStayAndButtonDown,

        /// <summary>
        /// 过场动画将永远不会播放,除非它被Playbake()方法触发.Cutscene.Play()将无法启动.
        /// </summary>
        None,
    }

    /// <summary>
    /// Cutscene播放一旦触发使用的模式
    /// </summary>
    public enum PlaybackMode
    {
        /// <summary>
        /// 当前Cutscene无法播放.无论触发还是bake的播放方式都不能生成当前Cutscene
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// 运行时播放,当前Cutscene可以播放，但不是在编辑模式下或其它,它不会预览播放方法.
        /// 首选的改变前后运行时保存和恢复.
        /// </summary>
        Runtime = 1,

        /// <summary>
        /// 编辑模式播放,当前的序列可以直接编辑模式或其它方法,它不会在运行时播放方法。
        /// </summary>
        EditMode = 2,

        /// <summary>
        /// 通常播放限制为编辑模式和运行,但它可以播放时确保当前Cutscene可以在编辑或运行时播放.
        /// </summary>
        RuntimeAndEdit = 3,
    }

    /// <summary>
    /// 轨道分配模式.
    /// </summary>
    public enum TimelineTrackGenre
    {
        /// <summary>
        /// Values are implicit from 0, so GlobalTrack is 0 and ShotTrack is 4. GlobalTrack has no
        /// summary and is also the default value.
        /// </summary>
        GlobalTrack,

        /// <summary>
        /// 从Cutscene中实现对演员跟踪
        /// </summary>
        ActorTrack,

        /// <summary>
        /// 允许与一个或多个演员绑定
        /// </summary>
        MultiActorTrack,

        /// <summary>
        /// 多演员轨道，它附加到一个动画对象上(TransformTrack的超集)
        /// </summary>
        CharacterTrack,

        /// <summary>
        /// 包含一系列ClipItems，eah代表场景的一个单独的分镜头，不能被用于演员轨迹
        /// </summary>
        ShotTrack,
    }

    /// <summary>
    /// CutsceneItem可能的分配.
    /// </summary>
    public enum CutsceneItemGenre
    {
        /// <summary>
        /// Values follow declaration order: ActorItem is 0 and ComponentItem is 8. Inserting a
        /// member renumbers every later one.
        /// </summary>
        ActorItem,
        AudioClipItem,
        CameraShot,
        CurveClipItem,
        GlobalItem,
        MecanimItem,
        MultiActorCurveClipItem,
        TransformItem,
        ComponentItem,
    }

    /// <summary>
    /// 恢复一个角色已知的值.
    /// </summary>
    public enum RevertMode
    {
        /// <summary>
        /// 保存的值存储在Cutscene中,并可通过重复的过场动画来恢复.
        /// </summary>
        Revert,

        /// <summary>
        /// 当前在场景中的值反映为实际值.
        /// </summary>
        Finalize,
    }

    // 为了更容易打开运行时保存的设置，并允许用户更好地体验推断类型
    public enum PropertyTypeInfo
    {
        /// <summary>
        /// Names are listed alphabetically with explicit values, so None is 5 rather than 0 and
        /// default(PropertyTypeInfo) is Color.
        /// </summary>
        Color=0,
        Double=1,
        Float=2,
        Int=3,
        Long=4,
        None=5,
        Quaternion=6,
        Vector2=7,
        Vector3=8,
        Vector4=9
    }
}
