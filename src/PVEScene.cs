/*
 * Battle scene whose mediator is chosen at each entry by SetMediator, which subclasses override.
 * Camera gestures and movement are enabled on entry and disabled on exit around the mediator's own
 * Enter and Exit, and Update forwards each frame to it.
 */
using UnityEngine;

public class PVEScene : SceneBase
{
    protected IMediator mediator;
    private BattleMediator battleMediator = new BattleMediator();
    public override string SceneName
    {
        get { return "PVEScene"; }
    }
    public override void Enter()
    {
        // Must run before mediator.Enter, since mediator is null until the first call.
        SetMediator();
        //恢复大地图摄像机位置
        CameraController.Instance.ResetPVECameraPos();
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

    public virtual void SetMediator()
    {
        // Guide nodes 2 and 3 get a freshly created tutorial mediator unless guides are skipped;
        // any other node reuses the single battle mediator.
        if ((UserManager.Instance.GuideNode == 2 || UserManager.Instance.GuideNode == 3) && !Setting.SkipGuide)
        {
            TutorialMediator tMediator = new TutorialMediator();
            mediator = tMediator;
        }
        else
        {
            mediator = battleMediator;
        }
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

    public override bool LoadSelfResouceEnd()
    {
        return true;
    }
}
