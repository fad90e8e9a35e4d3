/*
 * The dormitory scene hands its frame updates and its exit to a mediator it owns. On entry, after
 * the mediator has entered, it sends events to show the Live2D list, shrink the stage and set drag
 * camera mode, then shows its UI and starts background music from config.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;

public class DormitoryScene : SceneBase
{
    private DormitoryMediator dormitoryMediator = new DormitoryMediator(); //协调模块
    public override string SceneName
    {
        get { return "DormitoryScene"; }
    }
    public override void Enter()
    {
        // The events go out only after the mediator has entered. The camera switches to drag mode
        // through an event rather than through CameraController.
        dormitoryMediator.Enter();
        EventCenter.Instance.SendEvent(EnumEventType.ChangeDormitoryLive2DList, new GameEvent() { Param = true });
        EventCenter.Instance.SendEvent(EnumEventType.ChangeStageMin, new GameEvent());
        EventCenter.Instance.SendEvent(EnumEventType.ChangeDormitoryCameraMode, new GameEvent() { Param = new ChangeCameraModeParam { cameraMode = ECameraMode.Drag } });
        UIBase<DormitoryMYUI>.Instance.Show();

        //播放音樂
        MusicConfig musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1010);
        // When config 1010 is missing, no background music event is sent and the scene stays
        // silent.
        if (musicConfig != null)
        {
            MusicInfo info = MusicInfo.Instance.GetMusicInfo(musicConfig.name);
            EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, info);
        }
    }

    public override void Update()
    {
        dormitoryMediator.Update();
    }

    public override void Exit()
    {
        dormitoryMediator.Exit();
    }
}
