/*
 * Shows a two-zone activity panel that pages between zones and can jump to the additional chapter
 * screen. While shown, it puts its reply handler and its refresh hook into the activity
 * controller's callback slots, and it clears them when hidden. It then asks the server for this
 * activity's info. The reply is stored, the red dot on the frame panel's button for this activity
 * is updated, and the unlocked section is hidden. Paging clamps the page number to 1 or 2 and
 * plays one animation clip forward or backward.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.Event;
using Game.UI;
using Game.Config;
using UnityEngine.EventSystems;
using System;
using NetProto;
using NetProto.Proto;
using Summoner;

/// <summary>
/// Two-page activity panel. Paging plays a single clip forward or backward.
/// </summary>
public class IceActionUI : UIBase<IceActionUI>
{
    /// <summary>
    /// Set by SetController. This panel fills the callback slots on it only between OnVisible and
    /// OnDisVisible.
    /// </summary>
    private ActivityFramUIController controller;
    private ActivityTypeConfig config;
    /// <summary>
    /// Holds the last reply stored by RefreshUIReceive.
    /// </summary>
    private activity serverdata;
    private Transform JumpKey_one;
    private Transform JumpKey_two;
    /// <summary>
    /// Current page, kept between 1 and 2 by SetPate.
    /// </summary>
    private int page = 1;
    private Animation pageAnimation;
    private Transform paging;
    private Transform pagingLeft;
    private GameObject areUnlocked;
    protected override string ComponentPath
    {
        get
        {
            return "IceActionUI";
        }
    }
    public override string ComponentName
    {
        get
        {
            return "IceActionUI";

        }
    }
    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }

    }

    public override void SetController(Controller c)
    {
        base.SetController(c);
        // If c is not an ActivityFramUIController, this leaves controller null and OnVisible
        // throws.
        this.controller = c as ActivityFramUIController;
    }

    public void OpenUI(Transform form, int activityid)
    {
        // The config must be loaded before SetVisible(true), because showing the panel runs
        // OnVisible, which reads config.id when it sends the request.
        config = DataCenter.Instance.GetConfigData<ActivityTypeConfig>(activityid);
        SetVisible(true);
        thisTransform.SetParent(form);
    }
    public Action<int> OpenAction(Transform form)
    {
        return (id) =>
        {
            OpenUI(form, id);
            var rect = thisTransform.GetComponent<RectTransform>();

            // Zero offsets stretch the panel to fill the new parent, and the scale reset removes
            // any scale it picked up from its previous parent.
            rect.offsetMax = Vector3.zero;
            rect.offsetMin = Vector3.zero;
            thisTransform.localScale = new Vector3(1, 1, 1);

        };
    }
    public Action CloseAction(Transform form)
    {
        return () =>
        {
            // Hiding runs OnDisVisible first, which empties the controller's slots before the
            // panel is moved back under form.
            SetVisible(false);
            thisTransform.SetParent(form);
        };
    }
    #region 回调函数
    /// <summary>
    /// Registers the callbacks before sending the request, so the reply reaches this panel.
    /// </summary>
    protected override void OnVisible()
    {
        this.controller.receiveActivityInfo = this.RefreshUIReceive;
        this.controller.RefreshActivity = this.RefreshUIRequest;
        RefreshUIRequest();
    }

    protected override void OnDisVisible() {
        this.controller.receiveActivityInfo = null;
        this.controller.RefreshActivity = null;
    }
    
    protected override void OnLoad()
    {
        // The Animation component on the panel root must hold a state named "IceAction.Animation",
        // because SetPate looks it up by that name.
        pageAnimation = thisTransform.GetComponent<Animation>();
        JumpKey_one = GetUIObject("Zone1/JumpKey").transform;
        JumpKey_two = GetUIObject("Zone2/AreUnlocked/JumpKey").transform;
        paging = GetUIObject("Zone1/Paging").transform;
        pagingLeft = GetUIObject("Zone2/PagingLeft").transform;
        areUnlocked = GetUIObject("Zone2/AreUnlocked");
       
        PointerEventTrigger.Get(JumpKey_one.gameObject).onClick = OnClickJumpToOneAction;
        PointerEventTrigger.Get(JumpKey_two.gameObject).onClick = OnClickJumpToTwoAction;
        PointerEventTrigger.Get(paging.gameObject).onClick = OnClickPageRight;
        PointerEventTrigger.Get(pagingLeft.gameObject).onClick = OnClickPageLeft;
        base.OnLoad();
    }
    protected override void OnUnLoad() {
        base.OnUnLoad();
        JumpKey_one = null;
        JumpKey_two = null;
        pageAnimation = null;
        paging = null;
        pagingLeft = null;
    }
    #endregion

    private void OnClickPageRight(PointerEventData data)
    {
        // Passes the current page. For example, from page 1 this goes to page 2 and plays the clip
        // forward.
        SetPate(page, 1);
    }
    private void OnClickPageLeft(PointerEventData data)
    {
        SetPate(page, -1);
    }
    private void OnClickJumpToOneAction(PointerEventData data)
    {
        UIBase<ActivityChapterUI>.Instance.OpenUI(EnumChapterSetType.Additional);
    }
    private void OnClickJumpToTwoAction(PointerEventData data)
    { 

    }
    #region 界面刷新
    private void RefreshUIRequest()
    {
        controller.NET_GetActivityInfo(Convert.ToInt32(config.id));
    }

    /// <summary>
    /// page is clamped to 1 or 2. For example, paging right from page 2 plays the forward clip
    /// again, even though it is already at the end.
    /// </summary>
    private void SetPate(int page, int add)
    {
        // For example, page 1 with add -1 gives 0, which is clamped back to 1, so the backward
        // clip plays again.
        this.page = page += add;
        if (this.page >= 2)
        {
            this.page = 2;
        }
        if (this.page <= 1)
        {
            this.page = 1;
        }
        switch (this.page)
        {
            case 1:
                // Page 1 plays the same clip backward. Starting at the clip's end with speed -1
                // rewinds it toward the start.
                pageAnimation["IceAction.Animation"].speed = -1;
                pageAnimation["IceAction.Animation"].time = pageAnimation["IceAction.Animation"].clip.length;
                pageAnimation.Play("IceAction.Animation");

                break;
            case 2:
                // Speed is kept on the animation state, so it is set back to 1 here after case 1
                // has left it at -1.
                pageAnimation["IceAction.Animation"].speed = 1;
                pageAnimation.Play("IceAction.Animation");
                break;
        }
    }
    private void RefreshUIReceive(activity serverData)
    {
        serverdata = serverData;
        // The activity id is cast to int for the red-dot call on the frame panel.
        UIBase<ActivityFramUI>.Instance.SetBtnRedPot((int)config.id);
        // The unlocked section is always hidden after a reply.
        areUnlocked.SetActive(false);
    }
    #endregion
}
