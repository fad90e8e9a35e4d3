/*
 * Keeps one SceneBase object per scene name and switches between them, calling Enter when Unity
 * reports a scene loaded and Exit when a scene is left. Asynchronous switches go through an
 * intermediate loading scene loaded additively: LoadSceneAsync records the target and loads that
 * loading scene, whose Enter calls RemoveLastScene and then LoadTargetAsyncScene, and activation
 * waits until LoadTargetAsyncEnd holds and OpenTargetAsyncScene is called. Callbacks gathered in
 * scenceCallBack run once, when the loaded scene is the recorded target. Init must run before any
 * load so the table is filled and the sceneLoaded hook is in place.
 */
using Game.Event;
using Game.UI;
using Manager;
using Summoner;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// 场景切换管理器
/// </summary>
public class GameSceneManager
{
    /// <summary>
    /// Created eagerly and shared; Init still has to be called on it once.
    /// </summary>
    private static GameSceneManager mInstance = new GameSceneManager();

    /// <summary>
    /// Each scene object is created once in Init and reused on every visit, so any state a scene
    /// object holds carries over between visits.
    /// </summary>
    private Dictionary<string, SceneBase> mSceneDic = new Dictionary<string, SceneBase>();
    /// <summary>
    /// 获取单例
    /// </summary>
    public static GameSceneManager Instance
    {
        get { return mInstance; }
    }


    /// <summary>
    /// 当前场景
    /// </summary>
    private SceneBase currentScene;

    /// <summary>
    /// 上个场景
    /// </summary>
    private SceneBase lastScene;

    /// <summary>
    /// 目标场景
    /// </summary>
    private SceneBase targetScene;

    /// <summary>
    /// 场景切换后的回调
    /// </summary>
    private System.Action scenceCallBack = null;

    /// <summary>
    /// 加载进度 0-1
    /// </summary>
    public float LoadingProgress { get; set; }

    /// <summary>
    /// Scene name keys; each must match the SceneName of the object registered under it, because
    /// OnSceneLoaded looks objects up by the name of the scene Unity loaded.
    /// </summary>
    public static string LoginScene = "LoginScene";
    public static string LoadingScene = "LoadingScene";
    public static string CampScene = "CampScene";
    public static string PVEScene = "PVEScene";
    public static string ActivityScene = "ActivityScene";
    public static string StoryScene = "StoryScene";
    public static string RaidScene = "RaidScene";
    public static string DormitoryScene = "DormitoryScene";
    public static string ReplayScene = "ReplayScene";
    public static string ArenaScene = "ArenaScene";
    public static string BuildingPortScene = "BuildingPortScene";
    public static string PvpLogingScene = "PvpLogingScene";
    //演练场
    public static string SimulationScene= "SimulationScene";

    /// <summary>
    /// A second call would throw, because Dictionary.Add rejects a duplicate key, after having
    /// already subscribed OnSceneLoaded again.
    /// </summary>
    public void Init()
    {
        SceneManager.sceneLoaded += OnSceneLoaded; // 注册场景加载完成事件
        mSceneDic.Add(LoginScene, new LoginScene());
        mSceneDic.Add(LoadingScene, new LoadingScene());
        mSceneDic.Add(CampScene, new CampScene());
        mSceneDic.Add(PVEScene, new PVEScene());
        mSceneDic.Add(ActivityScene, new ActivityScene());
        mSceneDic.Add(StoryScene, new StoryScene());
        mSceneDic.Add(RaidScene, new RaidScene());
        mSceneDic.Add(DormitoryScene, new DormitoryScene());
        mSceneDic.Add(ReplayScene, new ReplayScene());
        mSceneDic.Add(ArenaScene, new ArenaScene());
        mSceneDic.Add(BuildingPortScene, new BuildingPortScene());
        mSceneDic.Add(PvpLogingScene, new PvpLoadingScene());
        mSceneDic.Add(SimulationScene, new SimulationScene());
    }

    /// <summary>
    /// 异步切换场景
    /// </summary>
    /// <param name="sceneName">目标场景名</param>
    /// <param name="allowDuplicate">是否允许场景重叠</param>
    /// <param name="callBack">回调</param>
    /// <param name="loadingScene"></param>
    public void LoadSceneAsync(string sceneName, bool allowDuplicate = false, System.Action callBack = null, string loadingScene = "LoadingScene")
    {
        // An unregistered name gives null; if currentScene is also null and duplicates are not
        // allowed, the check below passes and the call only runs the callback.
        targetScene = GetScene(sceneName);
        //如果不允许重叠场景并且当前加载场景和目标场景名字一样则取消加载 直接回调
        if (allowDuplicate == false && targetScene == currentScene)
        {
            if (callBack != null)
            {
                // Runs synchronously before this method returns, unlike the loading path where
                // callbacks run from OnSceneLoaded.
                callBack();
            }
            return;
        }
        // Callbacks are chained with +=, so several requests made before the target arrives all
        // fire together when it does.
        scenceCallBack += callBack;
        // Only the loading scene is loaded here, additively, so the current scene stays loaded
        // until the loading scene's Enter removes it; the target is loaded later by
        // LoadTargetAsyncScene from targetScene.
        SceneManager.LoadSceneAsync(loadingScene, LoadSceneMode.Additive);
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    /// <param name="sceneName">目标场景名 切换的场景名</param>
    /// <param name="callBack">回调</param>
    public void LoadScene(string sceneName, System.Action callBack = null)
    {
        // The synchronous path exits the current scene itself and clears it, so OnSceneLoaded then
        // records null as lastScene and RemoveLastScene has nothing to do.
        if (currentScene != null)
        {
            currentScene.Exit();
            currentScene = null;
        }
        targetScene = GetScene(sceneName);
        // With an unregistered name targetScene is null and this line throws before the callback
        // is stored.
        SceneManager.LoadScene(targetScene.SceneName);
        // Storing the callback after the load call still works because Unity finishes a
        // SceneManager.LoadScene load on the next frame, and OnSceneLoaded runs then.
        if (callBack != null)
            scenceCallBack += callBack;
    }

    /// <summary>
    /// 通过名字获取场景
    /// </summary>
    /// <param name="sceneName"></param>
    /// <returns></returns>
    private SceneBase GetScene(string sceneName)
    {
        // Returns null for an unregistered name rather than throwing.
        SceneBase scene = null;
        mSceneDic.TryGetValue(sceneName, out scene);
        return scene;
    }


    /// <summary>
    /// 场景加载
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="mod"></param>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mod)
    {
        // Makes each newly loaded scene active, which matters for additive loads where the earlier
        // scene would otherwise stay active.
        SceneManager.SetActiveScene(scene);
        // The previous scene object is kept so the loading scene can exit and unload it through
        // RemoveLastScene.
        lastScene = currentScene;
        // A scene with no registered object gives null here, and then neither Enter nor the
        // callbacks run.
        currentScene = GetScene(scene.name);
        if (currentScene != null)
        {
            #region 模块重构 创建场景管理的事件
            // Example, async switch from CampScene to PVEScene: the loading scene arrives first
            // and becomes current with CampScene as lastScene, but it is not the target, so
            // callbacks wait; when PVEScene arrives it becomes current, Enter runs, and the check
            // below now passes.
            currentScene.Enter();

            if (currentScene == targetScene && scenceCallBack != null)
            {
                // Cleared after running so each chained callback fires once; in the loading flow
                // this includes LoadingScene.LoadTargetCallback, which exits and unloads the
                // loading scene.
                scenceCallBack();
                scenceCallBack = null;
            }
            #endregion

        }
    }

    /// <summary>
    /// 游戏场景管理更新
    /// </summary>
    public void Update()
    {
        #region 模块重构
        // Only the current scene is updated; a scene still loaded beside it, such as lastScene,
        // gets no Update.
        if (currentScene != null)
        {
            currentScene.Update();
        }
        #endregion
    }

    /// <summary>
    /// 移除切换前的场景
    /// </summary>
    public void RemoveLastScene()
    {
        // Exit is called on the scene object before Unity's unload is requested, and lastScene is
        // cleared so a second call does nothing.
        if (lastScene != null)
        {
            lastScene.Exit();
            SceneManager.UnloadSceneAsync(lastScene.SceneName);
            lastScene = null;
        }
    }

    /// <summary>
    /// 移除自身场景 loading场景用
    /// </summary>
    public void RemoveSelfScene(SceneBase scene)
    {
        // Takes the scene explicitly and leaves lastScene untouched; the loading scene uses it to
        // remove itself after the target has become current.
        scene.Exit();
        SceneManager.UnloadSceneAsync(scene.SceneName);
    }


    #region 异步加载目标场景
    /// <summary>
    /// 开始异步加载目标场景
    /// </summary>
    public void LoadTargetAsyncScene(Action callback = null)
    {
        // Adds to the callbacks chained by LoadSceneAsync; a null callback is harmless because
        // combining a delegate with null leaves it unchanged.
        scenceCallBack += callback;
        // Needs targetScene set by an earlier LoadSceneAsync or LoadScene call.
        targetAsync = SceneManager.LoadSceneAsync(targetScene.SceneName, LoadSceneMode.Additive);
        targetAsync.allowSceneActivation = false;   //等到允许切换场景再切换，否则会警告
    }

    /// <summary>
    /// Pending target load, set by LoadTargetAsyncScene and released by OpenTargetAsyncScene.
    /// </summary>
    private AsyncOperation targetAsync;

    /// <summary>
    /// 异步加载目标场景结束 释放中间场景资源
    /// </summary>
    /// <returns></returns>
    public bool LoadTargetAsyncEnd()
    {
        // While activation is held back Unity stops progress at 0.9, so 0.9 means loaded but not
        // activated; currentScene here is the loading scene, which can delay the switch further
        // through LoadSelfResouceEnd.
        return (targetAsync != null && targetAsync.progress >= 0.9f && currentScene.LoadSelfResouceEnd());
    }

    /// <summary>
    /// 异步加载目标场景
    /// </summary>
    /// <returns></returns>
    public void OpenTargetAsyncScene()
    {
        // After activation is allowed Unity completes the load and raises sceneLoaded, which makes
        // the target current and runs the chained callbacks; a second call finds targetAsync null
        // and does nothing.
        if (targetAsync != null)
        {
            targetAsync.allowSceneActivation = true;    //允许切换场景
            targetAsync = null;//置空当前异步对象
        }
    }
    #endregion
}
