/*
 * Intermediate scene for GameSceneManager's asynchronous switch. Its Enter unloads the previous
 * scene, clears pools, audio, unused assets and UI history, and starts a coroutine that begins
 * loading the target, animates LoadingProgress, waits for the target to be ready and then lets it
 * activate. When the target becomes current, the chained callback exits and unloads this loading
 * scene.
 */
using Manager;
using Game.UI;
using Summoner;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景加载的场景
/// </summary>
public class LoadingScene : SceneBase
{
    private AsyncOperation loadingAsync;
    
    public override string SceneName
    {
        get { return "LoadingScene"; }
    }
    
    public override void Enter()
    {
        // Exits and unloads the scene that was current before the loading scene arrived.
        GameSceneManager.Instance.RemoveLastScene();
        GameSceneManager.Instance.LoadingProgress = 0;
        AudioManager.Instance.SetAll3DMute(false);
        ClearMemory();
        // Touch input stays off while loading and is registered again in Exit; ClearMemory has
        // already unregistered it, so this repeats that step.
        InputManager.Instance.UnRegisterTouchEvent();
        //卸载前一个场景资源
        Camera.main.clearFlags = CameraClearFlags.Color;//把摄像机的背景设置为纯色  为了不影响下一个场景
        // Started on CoroutineManager because SceneBase is not a MonoBehaviour and cannot run
        // coroutines itself.
        CoroutineManager.Instance.StartCoroutine(SwitchScene());
    }

    /// <summary>
    /// 清除内存
    /// </summary>
    private void ClearMemory()
    {
        InputManager.Instance.ClearTouchEffect();// 清除输入主管数据
        InputManager.Instance.UnRegisterTouchEvent();// 清除输入监听数据

        Game.Pool.ObjectPool.Instance.ClearAll();
        AudioManager.Instance.Destroy(); //清除音效管理
        AssetManager.UnloadUnuse();//销毁无用资源
        AssetObtainer.instance.ClearPool(); //清除对象池
        UIManager.Instance.UnloadHistoryUI();   //清除非栈管理的常驻UI

        System.GC.Collect();//系统虚拟内存释放
        Resources.UnloadUnusedAssets();//卸载无用资源 内存释放
    }

    public override void Exit()
    {
        //背景颜色
        Camera.main.clearFlags = CameraClearFlags.Skybox;//天空盒 背景颜色 2D 天空盒
        InputManager.Instance.RegisterTouchEvent();
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator SwitchScene()
    {
        yield return StaticCoroutine.waitForFrame;
        //开始目标加载场景
        GameSceneManager.Instance.LoadTargetAsyncScene(LoadTargetCallback);
        //Load目标资源耗时操作
        float temp = 0f;
        // Progress shown here is timed, not measured: adding 1.5 per frame from 0 takes 67 frames
        // to pass 100, ending at 100.5, so LoadingProgress ends at 1.005.
        while (temp < 100f)
        {
            temp += 1.5f;
            GameSceneManager.Instance.LoadingProgress = temp / 100f;
            yield return StaticCoroutine.waitForFrame;
        }
        yield return StaticCoroutine.waitForFrame;
        //Load 目标场景结束
        while (!GameSceneManager.Instance.LoadTargetAsyncEnd())
        {
            yield return StaticCoroutine.waitForFrame;
        }
        // Reached once Unity has stopped at 0.9 and this scene's LoadSelfResouceEnd, the base
        // version returning true, allows the switch.
        GameSceneManager.Instance.OpenTargetAsyncScene();
    }

    /// <summary>
    /// 载入目标回调
    /// </summary>
    private void LoadTargetCallback()
    {
        // Runs from OnSceneLoaded once the target is current; it exits this scene, restoring the
        // skybox background and touch input, and unloads it.
        GameSceneManager.Instance.RemoveSelfScene(this);
    }
}
