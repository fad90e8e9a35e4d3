/*
 * Camp scene state: on entry it resets the camera to the camp position, bounds the area it may
 * roam, allows camera movement and starts the camp mediator. Update and Exit just forward to the
 * mediator, and Exit leaves camera movement as it was.
 */
using UnityEngine;

public class CampScene : SceneBase
{
    private CampMediator mediator = new CampMediator();
    public override string SceneName
    {
        get { return "CampScene"; }
    }

    public override void Enter()
    {
        Debug.Log("进入CampScene");
        //恢复大地图摄像机位置
        CameraController.Instance.ResetCampCameraPos();
        CameraController.Instance.SetFiledLimit(30, -80, 80, -30);
        //允许摄像机移动
        CameraController.Instance.IsAllowMove = true;
        mediator.Enter();
    }

    public override void Update()
    {
        mediator.Update();
    }

    public override void Exit()
    {
        mediator.Exit();
    }
}
