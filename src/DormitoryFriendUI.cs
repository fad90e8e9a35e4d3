/*
 * Drives the toolbar shown while visiting a friend's dormitory. It shows the friend's name and
 * level, switches the camera mode and the bullet-screen overlay, and starts the visit,
 * leave-message and next-friend actions. Show looks up controller.CurrentUserId in the friend
 * dictionary and sets both toggle icons from controller state. The close button returns the
 * controller to the player's own user and dorm 1, clears that user's dorm data, shows
 * DormitoryMYUI and sends refresh events. Hiding this UI also hides the bullet screen.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DormitoryFriendUI : UIBase<DormitoryFriendUI>
{
    public override string ComponentName { get { return "DormitoryFriendUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Camp; } }
    protected override string ComponentPath { get { return "DormitoryFriendUI"; } }

    private DormitoryFriendUIController controller;

    private Text friendNameText;
    private Text friendLevelText;
    private GameObject grayCameraGO;
    private GameObject dragCameraGO;
    private GameObject showBulletScreenGO;
    private GameObject hideBulletScreenGO;
    /// <summary>
    /// Entrance tweens; Show restarts both of them every time.
    /// </summary>
    private List<DOTweenAnimation> animations;

    public override void SetController(Controller c)
    {
        controller = c as DormitoryFriendUIController;
    }

    protected override void OnLoad()
    {
        animations = new List<DOTweenAnimation>()
        {
            GetUIObject("LeftButtons").GetComponent<DOTweenAnimation>(),
            GetUIObject("UserInfo").GetComponent<DOTweenAnimation>()
        };

        friendNameText = GetUIObject("UserInfo/name").GetComponent<Text>();
        friendLevelText = GetUIObject("UserInfo/Lv").GetComponent<Text>();
        showBulletScreenGO = GetUIObject("LeftButtons/BulletScreenToggle/Show");
        hideBulletScreenGO = GetUIObject("LeftButtons/BulletScreenToggle/Hide");
        grayCameraGO = GetUIObject("LeftButtons/CameraButton/Gray");
        dragCameraGO = GetUIObject("LeftButtons/CameraButton/Drag");

        EventTriggerListener.Get((GetUIObject("LeftButtons/CameraButton"))).onClick = (go) =>
        {
            // Switches between Drag and Groy; if the current mode is anything else, Drag is sent.
            ECameraMode eCameraMode = ECameraMode.Drag;
            if (controller.CameraMode == ECameraMode.Drag)
            {
                eCameraMode = ECameraMode.Groy;
            }
            else if (controller.CameraMode == ECameraMode.Groy)
            {
                eCameraMode = ECameraMode.Drag;
            }
            // The new mode goes out through the event with save=true; this handler does not set
            // the controller's mode itself.
            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ChangeDormitoryCameraMode,
                new Game.Event.GameEvent(){
                    Param=new ChangeCameraModeParam()
                    {
                         cameraMode= eCameraMode,
                         save=true
                    }
                });
            // Redraws from controller.CameraMode, not from eCameraMode, so the icons show whatever
            // that property holds after the event is sent.
            ShowCameraButtonState();
        };

        EventTriggerListener.Get((GetUIObject("LeftButtons/BulletScreenToggle"))).onClick = (go) =>
        {
            // The flag lives on the controller, so ShowBulletScreenState and the next Show both
            // read the same setting.
            controller.BulletScreenFlag = !controller.BulletScreenFlag;
            ShowBulletScreenState();
        };

        EventTriggerListener.Get((GetUIObject("LeftButtons/VisitButton"))).onClick = (go) =>
        {
            UIBase<DormitoryVisitUI>.Instance.Show();
        };

        EventTriggerListener.Get((GetUIObject("LeftButtons/DoMessageButton"))).onClick = (go) =>
        {
            float maxMessageNumber = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<ConstConfig>("ConstFriendMsg").value;
            UIBase<DormitoryDoMessageUI>.Instance.Show();
        };

        EventTriggerListener.Get((GetUIObject("LeftButtons/VisitNextButton"))).onClick = (go) =>
        {
            ulong friendId = controller.GetNextFriendId(controller.CurrentUserId);
            // A return value of 0 means there is no next friend, and nothing is requested.
            if (friendId != 0)
            {
                controller.Send_GetLeaveMessage(friendId);
            }

        };

        EventTriggerListener.Get((GetUIObject("Title/CloseButton"))).onClick = (go) =>
        {
            // Switches back to the player's own dormitory: own user id, dorm 1, and empty ship
            // data and a zero unlock count for that id, all before DormitoryMYUI is shown.
            controller.CurrentUserId = Singleton<UserManager>.Instance.UserId;
            controller.CurrentDormId = 1;
            Singleton<UserManager>.Instance.SetDormShipDictionary(Singleton<UserManager>.Instance.UserId,0,null);
            Singleton<UserManager>.Instance.SetDormUnLockCount(Singleton<UserManager>.Instance.UserId,0);
            UIBase<DormitoryMYUI>.Instance.Show();
            SetVisible(false);

            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ChangeDormitoryLive2DList, new Game.Event.GameEvent() { Param = true });
            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.ChangeDormitoryGift, new Game.Event.GameEvent());

        };
    }

    protected override void OnVisible()
    {

    }

    protected override void OnDisVisible()
    {
        UIBase<DormitoryBulletScreenUI>.Instance.SetVisible(false);
    }

    protected override void OnUnLoad()
    {

    }

    public void Show()
    {
        SetVisible(true);
        ShowCameraButtonState();
        // With the flag on, this calls the bullet screen's Show, so each Show refetches that
        // user's messages and replays them from the first.
        ShowBulletScreenState();
        // The dictionary indexer throws KeyNotFoundException if controller.CurrentUserId is not a
        // friend key, so a friend id must be set before Show.
        var userInfo = Singleton<UserManager>.Instance.GetFriendDic()[controller.CurrentUserId];
        var userLevel = userInfo.playerRiseLv;
        var userName = userInfo.nickName;

        Game.Config.TranslationConfig translationConfig = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<TranslationConfig>(11014109);
        translationConfig.SetText(friendNameText, userName.ToString());

        Game.Config.TranslationConfig translationConfig2 = Singleton<Game.Config.DataCenter>.Instance.GetConfigData<TranslationConfig>(11014110);
        translationConfig2.SetText(friendLevelText, userLevel);

        for (int i = 0; i < animations.Count; i++)
        {
            animations[i].DORestart();
        }
    }

    public void ShowCameraButtonState()
    {
        // Only Drag and Groy change the icons; any other mode leaves them as they were.
        switch (controller.CameraMode)
        {
            case ECameraMode.Drag:
                dragCameraGO.SetActive(true);
                grayCameraGO.SetActive(false);
                break;
            case ECameraMode.Groy:
                dragCameraGO.SetActive(false);
                grayCameraGO.SetActive(true);
                break;
        }
    }

    public void ShowBulletScreenState()
    {
        if (controller.BulletScreenFlag)
        {
            showBulletScreenGO.SetActive(true);
            hideBulletScreenGO.SetActive(false);
            UIBase<DormitoryBulletScreenUI>.Instance.Show();
        }
        else
        {
            showBulletScreenGO.SetActive(false);
            hideBulletScreenGO.SetActive(true);
            UIBase<DormitoryBulletScreenUI>.Instance.SetVisible(false);
        }
    }
}
