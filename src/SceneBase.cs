using UnityEngine;
using Game.UI;


/// <summary>
/// 场景基类
/// </summary>
public abstract class SceneBase
{
    /// <summary>
    /// 场景的唯一名字
    /// </summary>
    public abstract string SceneName { get; }

    /// <summary>
    /// 加载次数
    /// </summary>
    public ushort LoadTimes { get; set; }

    /// <summary>
    /// 进入
    /// </summary>
    public virtual void Enter()
    {
        // Counts only for subclasses that call base.Enter. The ushort wraps to 0 after 65535
        // entries.
        LoadTimes += 1;


        // The loading scene does not register the net error listener.
        if (SceneName != GameSceneManager.LoadingScene)
        {
            UIBase<ErrorTipsUI>.Instance.RegisterNetErrorListener();
        }
    }

    /// <summary>
    /// 更新
    /// </summary>
    public virtual void Update()
    {
    }

    /// <summary>
    /// 退出
    /// </summary>
    public virtual void Exit()
    {
    }

    /// <summary>
    /// 本场景加载完毕返回值
    /// </summary>
    /// <returns></returns>
    public virtual bool LoadSelfResouceEnd()
    {
        // By default, LoadTargetAsyncEnd waits only on the async load's progress.
        return true;
    }
}
