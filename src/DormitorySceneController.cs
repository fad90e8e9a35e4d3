using System;
using System.Collections.Generic;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using UnityEngine;

/// <summary>
/// 场景交互: switches between the camp screen and the dormitory scene (ShowCampScene /
/// HideCampScene, which CampUI's eye button, CampController and DormitoryMYUI send), keeps the
/// camera mode the dormitory screens choose (ChangeDormitoryCameraMode), builds the room shown and
/// the models of its ships (ChangeDormitoryLive2DList), and hands a tap on one of the player's own
/// ships and the answers about a ship on to the ship's panel (DormitoryShipInter). The listeners
/// live from Enter to Exit.
/// </summary>
public class DormitorySceneController : Controller
{
    /// <summary>
    /// PlayerPrefs key of the camera mode; only changes sent with save set are kept.
    /// </summary>
    private const string CameraModeKey = "DormitoryCameraMode";

    /// <summary>
    /// The room under DormitoryRoot and the ships at its spots.
    /// </summary>
    private readonly Live2DRoot room = new Live2DRoot();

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
        EventCenter.Instance.RegisterListener(EnumEventType.ChangeDormitoryLive2DList, OnChangeRoom);
        EventCenter.Instance.RegisterListener(EnumEventType.DormitoryShipInter, OnShipInter);
        InputManager.Instance.simpleTapEvent += OnTap;
    }

    public override void Exit()
    {
        EventCenter.Instance.UnRegisterListener(EnumEventType.ShowCampScene, OnShowCampScene);
        EventCenter.Instance.UnRegisterListener(EnumEventType.HideCampScene, OnHideCampScene);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ChangeDormitoryCameraMode, OnChangeCameraMode);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ChangeDormitoryLive2DList, OnChangeRoom);
        EventCenter.Instance.UnRegisterListener(EnumEventType.DormitoryShipInter, OnShipInter);
        InputManager.Instance.simpleTapEvent -= OnTap;
        room.Destroy();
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
    /// replaces the camp screen, showing the player's default room with the player's own rooms and
    /// fleets known, as DormitoryFriendUI's way back to the player's rooms sets them.
    /// </summary>
    private void OnShowCampScene(GameEvent e)
    {
        if (DormitoryController.DormInter == EDormInter.Scene)
        {
            return;
        }
        DormitoryController.DormInter = EDormInter.Scene;
        // Hiding the camp screen turns the room off (CampUI.OnDisVisible), so it goes first.
        UIBase<CampUI>.Instance.SetVisible(false);
        if (DormitoryController.DormitoryRoot != null)
        {
            DormitoryController.DormitoryRoot.SetActive(true);
        }
        if (DormitoryController.CameraScene != null)
        {
            DormitoryController.CameraScene.enabled = true;
        }
        DormitoryController.CurrentUserId = UserManager.Instance.UserId;
        DormitoryController.CurrentDormId = Math.Max(1, UserManager.Instance.SelfDefaultDormId);
        UserManager.Instance.SetDormShipDictionary(UserManager.Instance.UserId, 0, null);
        UserManager.Instance.SetDormUnLockCount(UserManager.Instance.UserId, 0);
        UIBase<DormitoryMYUI>.Instance.Show();
        BuildRoom();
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
        UIBase<DormitoryInterUI>.Instance.SetVisible(false);
        UIBase<DormitoryHUDUI>.Instance.SetVisible(false);
        UIBase<CampUI>.Instance.SetVisible(true);
    }

    /// <summary>
    /// Rebuilds the room only while the dormitory is shown: a dress changed from the hub leaves
    /// the dormitory alone.
    /// </summary>
    private void OnChangeRoom(GameEvent e)
    {
        if (DormitoryController.DormInter == EDormInter.None)
        {
            return;
        }
        BuildRoom();
    }

    /// <summary>
    /// The room CurrentDormId of the user CurrentUserId (Dormitory_<id>) with a model at each
    /// ship's spot; over the player's own ships the favour markers.
    /// </summary>
    private void BuildRoom()
    {
        if (DormitoryController.DormitoryRoot == null)
        {
            return;
        }
        room.Create(DormitoryController.CurrentDormId, DormitoryController.DormitoryRoot, null);
        DormitoryController.Cameras = new Camera[] { DormitoryController.CameraScene };
        List<Live2DModel> models = new List<Live2DModel>();
        Dictionary<int, freindshipinfo[]> rooms = UserManager.Instance.GetDormShipDictionary(DormitoryController.CurrentUserId);
        freindshipinfo[] ships;
        if (rooms != null && rooms.TryGetValue(DormitoryController.CurrentDormId, out ships) && ships != null)
        {
            for (int i = 0; i < ships.Length; i++)
            {
                Live2DPit pit = room.Live2DPitList[ships[i].posId - 1];
                pit.CreateModel(ships[i].shipId, ships[i].shipTid);
                models.Add(pit.Model);
            }
        }
        if (DormitoryController.CurrentUserId == UserManager.Instance.UserId)
        {
            UIBase<DormitoryHUDUI>.Instance.CreateFavorHUD(models);
        }
        else
        {
            UIBase<DormitoryHUDUI>.Instance.DestroyFavorHUD();
        }
    }

    /// <summary>
    /// A tap in the room: on one of the player's own ships it picks that ship; anywhere else it
    /// puts the picked ship down.
    /// </summary>
    private void OnTap(Gesture gesture)
    {
        if (DormitoryController.DormInter == EDormInter.None || InputManager.Instance.IsTouchOnUI || DormitoryController.CameraScene == null)
        {
            return;
        }
        RaycastHit hit;
        Live2DPit pit = null;
        if (Physics.Raycast(DormitoryController.CameraScene.ScreenPointToRay(gesture.position), out hit))
        {
            pit = Array.Find(room.Live2DPitList, p => p.Model != null && hit.transform.IsChildOf(p.Model.root.transform));
        }
        WarShipProfile ship = pit == null ? null : UserManager.Instance.GetShipData(pit.Model.warShipId);
        if (ship == null)
        {
            DormitoryController.DormInter = EDormInter.Scene;
            UIBase<DormitoryInterUI>.Instance.SetVisible(false);
            return;
        }
        DormitoryController.CurrentPosId = pit.PointId;
        EventCenter.Instance.SendEvent(EnumEventType.DormitoryShipInter, new GameEvent { Param = new ShipInterParam { shipInter = EShipInter.ClickMY, ship = ship } });
    }

    /// <summary>
    /// A ship picked opens its panel; a gift given or favour taken redraws the panel.
    /// </summary>
    private void OnShipInter(GameEvent e)
    {
        ShipInterParam param = e.Param as ShipInterParam;
        if (param == null)
        {
            return;
        }
        if (param.shipInter == EShipInter.ClickMY)
        {
            DormitoryController.DormInter = EDormInter.Ship;
            DormitoryController.CurrentShipId = param.ship.InstanceId;
            UIBase<DormitoryInterUI>.Instance.Show();
        }
        else if (UIBase<DormitoryInterUI>.Instance.IsVisible)
        {
            UIBase<DormitoryInterUI>.Instance.RefeshShipInfo(true);
            UIBase<DormitoryInterUI>.Instance.RefeshCurrentGiftItem();
        }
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

