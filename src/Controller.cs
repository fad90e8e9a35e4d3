/*
 * Abstract base for scene controllers. Enter registers network handlers through
 * RegisterNetHandler. That method calls the OnRegisterNetHandler hook only the first time per
 * instance, so entering the same controller again does not register handlers twice. Dispose
 * follows the standard pattern with a guard flag and currently releases nothing.
 */
using System;

public abstract class Controller : IController, IDisposable
{
    private bool isRegistered;
    #region IDisposable Support
    private bool disposedValue = false; // 要检测冗余调用

    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
            }

            disposedValue = true;
        }
    }

    // 添加此代码以正确实现可处置模式。
    public void Dispose()
    {
        // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
    protected Controller() { }

    /// <summary>
    /// 场景进入接口
    /// </summary>
    public virtual void Enter(IMediator mediator)
    {
        RegisterNetHandler();
    }
    /// <summary>
    /// 场景退出接口
    /// </summary>
    public virtual void Exit()
    {
    }
    /// <summary>
    /// 场景逻辑更新，如每帧的数据逻辑
    /// </summary>
    public virtual void Update()
    {
    }
    /// <summary>
    /// 场景注册需要监听的网络消息接口
    /// </summary>
    protected void RegisterNetHandler()
    {
        // isRegistered is never reset, so handlers stay registered across Exit and later Enter
        // calls on the same instance.
        if (isRegistered)
        {
            return;
        }

        OnRegisterNetHandler();

        isRegistered = true;
    }
    /// <summary>
    /// 消息重写方法
    /// </summary>
    protected virtual void OnRegisterNetHandler() { }
}
