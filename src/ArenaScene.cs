/*
 * Arena scene state: on entry it resets the camera to the camp position, turns on swipe and pinch
 * gestures and camera movement, and then starts its mediator. Update forwards each frame to the
 * mediator, and Exit undoes the gestures and movement around the mediator's own exit.
 */
using UnityEngine;
public class ArenaScene : SceneBase
{
    private IMediator mediator = new ArenaMediator();
    public override string SceneName
    {
        get { return "ArenaScene"; }
    }

    /// <summary>
    /// Does not call the base Enter, so SceneBase's load counter and network error listener
    /// registration are not run for this scene.
    /// </summary>
    public override void Enter()
    {
        Debug.Log("进入ArenaScene");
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
