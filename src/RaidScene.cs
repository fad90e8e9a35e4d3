/*
 * Raid scene state: on entry it resets the camera to the camp position, turns on swipe and pinch
 * gestures and camera movement, and then starts the raid mediator. Update forwards each frame to
 * the mediator, and Exit turns the gestures and movement back off around the mediator's exit.
 */
using UnityEngine;
public class RaidScene : SceneBase
{
    private IMediator mediator = new RaidMediator();
    public override string SceneName
    {
        get { return "RaidScene"; }
    }
    /// <summary>
    /// Does not call the base Enter, so SceneBase's load counter and network error listener
    /// registration are skipped here.
    /// </summary>
    public override void Enter()
    {
        Debug.Log("进入RaidScene");
        //恢复大地图摄像机位置
        CameraController.Instance.ResetCampCameraPos();
        //允许通过手势移动摄像机
        CameraController.Instance.RegisterSwipeEvent();
        //允许通过手势缩放摄像机
        CameraController.Instance.RegisterPinchEvent();
        //允许摄像机移动
        CameraController.Instance.IsAllowMove = true;
        //设置摄像机锁
        CameraController.Instance.UnLocked = true;
        mediator.Enter();
    }

    public override void Update()
    {
        mediator.Update();
    }

    public override void Exit()
    {
        //禁用手势控制摄像机
        CameraController.Instance.UnRegisterSwipeEvent();
        CameraController.Instance.UnRegisterPinchEvent();
        mediator.Exit();
        //禁手摄像机滑动
        CameraController.Instance.IsAllowMove = false;
        //设置摄像机锁
        CameraController.Instance.UnLocked = false;
    }
}
