/*
 * PVP variant of the loading scene, registered under the PvpLogingScene key. Entry does the same
 * cleanup as LoadingScene and takes a PvpLoadingUI from a scene object found by name. Its
 * coroutine refreshes that UI, waits 2.5 seconds, then loads the target and activates it when
 * GameSceneManager reports it ready. Once the target is current, the callback plays the UI
 * animation instead of removing this scene.
 */
using Game.UI;
using Manager;
using Summoner;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 场景加载的场景
/// </summary>
public class PvpLoadingScene : SceneBase
{
    private AsyncOperation loadingAsync;

    public override string SceneName
    {
        get { return "PvpLogingScene"; }
    }

    public override void Enter()
    {
        GameSceneManager.Instance.RemoveLastScene();
        GameSceneManager.Instance.LoadingProgress = 0;
        // GameObject.Find returns only active objects; if none matches, ui keeps its previous
        // value, null on the first visit, because this scene object is reused.
        GameObject gameObject= GameObject.Find("PvpCompetitiveStartUI");
        if (gameObject != null)
        {
            ui = gameObject.GetComponent<PvpLoadingUI>();
        }
        ClearMemory();
        InputManager.Instance.UnRegisterTouchEvent();
        //卸载前一个场景资源
        Camera.main.clearFlags = CameraClearFlags.Color;//把摄像机的背景设置为纯色  为了不影响下一个场景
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
        AudioManager.Instance.Destroy();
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

    public override void Update()
    {
       
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator SwitchScene()
    {
        ui.FreshUI();
        // Fixed pause in scaled game time before the target load starts, where LoadingScene starts
        // it after one frame.
        yield return new WaitForSeconds(2.5f);
        yield return StaticCoroutine.waitForFrame;
        //开始目标加载场景
        GameSceneManager.Instance.LoadTargetAsyncScene(LoadTargetCallback);
        //Load 目标场景结束
        while (!GameSceneManager.Instance.LoadTargetAsyncEnd())
        {
            yield return StaticCoroutine.waitForFrame;
        }

        GameSceneManager.Instance.OpenTargetAsyncScene();
    }

    /// <summary>
    /// 载入目标回调
    /// </summary>
    private void LoadTargetCallback()
    {
        // Runs from OnSceneLoaded once the target is current; this scene is neither exited nor
        // unloaded here.
        GetPvpLoadingUI();
    }

    private PvpLoadingUI ui;
    private void GetPvpLoadingUI()
    {
        ui.PlayeAnimation();
    }
}
