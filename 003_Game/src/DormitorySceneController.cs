using Game.Event;
using Game.UI;
using UnityEngine;

/// <summary>
/// 场景交互: switches between the camp screen and the dormitory scene (ShowCampScene /
/// HideCampScene, which CampUI's eye button, CampController and DormitoryMYUI send) and keeps the
/// camera mode the dormitory screens choose (ChangeDormitoryCameraMode). The listeners live from
/// Enter to Exit.
/// </summary>
public class DormitorySceneController : Controller
{
    /// <summary>
    /// PlayerPrefs key of the camera mode; only changes sent with save set are kept.
    /// </summary>
    private const string CameraModeKey = "DormitoryCameraMode";

    public override void Enter(IMediator mediator)
    {
        base.Enter(mediator);
        if (DormitoryController.CameraMode == ECameraMode.None)
        {
            DormitoryController.CameraMode = (ECameraMode)PlayerPrefs.GetInt(CameraModeKey, (int)ECameraMode.Drag);
        }
        EventCenter.Instance.RegisterListener(EnumEventType.ShowCampScene, OnShowCampScene);
        EventCenter.Instance.RegisterListener(EnumEventType.HideCampScene, OnHideCampScene);
        EventCenter.Instance.RegisterListener(EnumEventType.ChangeDormitoryCameraMode, OnChangeCameraMode);
    }

    public override void Exit()
    {
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShowCampScene, OnShowCampScene);
        EventCenter.Instance.UnRegisterListener(EnumEventType.HideCampScene, OnHideCampScene);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ChangeDormitoryCameraMode, OnChangeCameraMode);
        base.Exit();
    }

    /// <summary>
    /// Leaves the dormitory view without showing the camp screen again; CampMediator has already
    /// turned the scene camera and the gift off.
    /// </summary>
    public void CloseDormitory()
    {
        DormitoryController.DormInter = EDormInter.None;
        if (UIBase<DormitoryMYUI>.Instance.IsVisible)
        {
            UIBase<DormitoryMYUI>.Instance.SetVisible(false);
        }
    }

    /// <summary>
    /// From the camp screen into the dormitory: the scene takes the taps and the dormitory screen
    /// replaces the camp screen.
    /// </summary>
    private void OnShowCampScene(GameEvent e)
    {
        if (DormitoryController.DormInter == EDormInter.Scene)
        {
            return;
        }
        DormitoryController.DormInter = EDormInter.Scene;
        if (DormitoryController.DormitoryRoot != null)
        {
            DormitoryController.DormitoryRoot.SetActive(true);
        }
        if (DormitoryController.CameraScene != null)
        {
            DormitoryController.CameraScene.enabled = true;
        }
        UIBase<CampUI>.Instance.SetVisible(false);
        UIBase<DormitoryMYUI>.Instance.Show();
    }

    /// <summary>
    /// Back from the dormitory to the camp screen.
    /// </summary>
    private void OnHideCampScene(GameEvent e)
    {
        if (DormitoryController.DormInter == EDormInter.None)
        {
            return;
        }
        DormitoryController.DormInter = EDormInter.None;
        if (DormitoryController.CameraScene != null)
        {
            DormitoryController.CameraScene.enabled = false;
        }
        UIBase<DormitoryMYUI>.Instance.SetVisible(false);
        UIBase<CampUI>.Instance.SetVisible(true);
    }

    /// <summary>
    /// The mode is set at once, so the sender can redraw its button right after sending.
    /// </summary>
    private void OnChangeCameraMode(GameEvent e)
    {
        ChangeCameraModeParam param = e.Param as ChangeCameraModeParam;
        if (param == null)
        {
            return;
        }
        DormitoryController.CameraMode = param.cameraMode;
        if (param.save)
        {
            PlayerPrefs.SetInt(CameraModeKey, (int)param.cameraMode);
        }
    }
}
