/*
 * Plays a story sequence. Enter also enters the guide controller, hides the main camera, triggers
 * the plot and registers OnComplete with StoryManager. When the story finishes, the PVE scene
 * loads. Exit shows the camera again and removes the callback.
 */
using Game.Config;
using Game.Plot;
using UnityEngine;
using Game.Story;

/// <summary>
/// 剧情状态机
/// </summary>
public class StoryContoller : Controller
{
    public StoryContoller()
    {
    }

    public override void Enter(IMediator m = null)
    {
        base.Enter(m);
        GuideController.Instance.Enter(m);
        CameraController.Instance.MainCamera.gameObject.SetActive(false);
        PlotTrigger.Instance.TriggerPlot(802, "Story");
        StoryManager.Instance.RegisterCallBack(OnComplete);


    }

    public override void Exit()
    {
        base.Exit();
        CameraController.Instance.MainCamera.gameObject.SetActive(true);
        // Removing the callback stops a later story completion from loading the PVE scene through
        // this controller.
        StoryManager.Instance.UnRegisterCallBack(OnComplete);
    }

    void OnComplete()
    {
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.PVEScene,
              false, null, "LoadingScene");
    }

}
