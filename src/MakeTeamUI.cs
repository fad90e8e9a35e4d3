/*
 * Drives the camp-view team panel. On load it fetches four translation entries into two InfoTrans
 * pairs, builds one Spine-based player display from "Left", and builds two head-portrait displays
 * under "Right/items". While the panel is visible, the controller's RefreshUI callback points at
 * this panel's RefreshUI, and it is null otherwise. OpenUI in Create mode asks the controller to
 * send a create-team request. Each refresh calls SetData on all three displays, which deactivates
 * their root objects.
 */
using System.Collections.Generic;
using Game.Config;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

public class MakeTeamUI : UIBase<MakeTeamUI>
{
    #region 组件数据
    /// <summary>
    /// Only Create makes OpenUI do anything; None and Join fall through.
    /// </summary>
    public enum EnumMakeTeamState
    {
        None,
        Create,
        Join,
    }

    /// <summary>
    /// Holds a level label and a name label; one pair serves the Spine display and one the head
    /// displays.
    /// </summary>
    public struct InfoTrans
    {
        public TranslationConfig level;
        public TranslationConfig name;
    }

    MakeTeamController controller = null;

    InfoTrans trans_Spine = new InfoTrans();
    InfoTrans trans_Head = new InfoTrans();
    TranslationConfig trans_SpineLV = null;
    TranslationConfig trans_HeadLV = null;
    TranslationConfig trans_SpineName = null;
    TranslationConfig trans_HeadName = null;

    List<ShowHeadPlayerInfo> headInfoList;
    ShowSpinPlayerInfo spineInfo;
    #endregion

    #region 公共属性
    public override string ComponentName
    {
        get
        {
            return "MakeTeamUI";
        }
    }

    public override EnumUIType ComponentType
    {
        get
        {
            return EnumUIType.Camp;
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "MakeTeamUI";
        }
    }

    #endregion

    #region 初始化方法

    /// <summary>
    /// c must be a MakeTeamController, because the as-cast yields null otherwise and DoVisible and
    /// OpenUI use controller without a check.
    /// </summary>
    public override void SetController(Controller c)
    {
        controller = c as MakeTeamController;
        base.SetController(c);

    }

    protected override void OnLoad()
    {
        base.OnLoad();
        trans_Spine = new InfoTrans();
        trans_Head = new InfoTrans();
        // These fixed config IDs are fetched on every load and replace the pairs set by the field
        // initializers.
        trans_Spine.level = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071024);
        trans_Spine.name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071027);
        trans_Head.level = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071025);
        trans_Head.name = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(13071026);
        spineInfo = new ShowSpinPlayerInfo(GetUIObject("Left").transform);
        headInfoList = new List<ShowHeadPlayerInfo>();
        // Builds paths "Right/items/01" for i = 0 and "Right/items/02" for i = 1; RefreshUI
        // indexes exactly these two entries.
        for (int i = 0; i < 2; i++)
        {
            headInfoList.Add(new ShowHeadPlayerInfo(GetUIObject("Right/items/0" + (i + 1)).transform));
        }
    }

    protected override void DoVisible(bool mVisible)
    {
        base.DoVisible(mVisible);
        if (mVisible)
        {
            // Clearing the delegate on hide keeps the controller from calling into a hidden panel
            // through it.
            controller.RefreshUI = RefreshUI;
        }
        else
        {
            controller.RefreshUI = null;
        }
    }



    protected override void OnUnLoad()
    {
        trans_SpineLV = null;
        trans_HeadLV = null;
        base.OnUnLoad();
    }
    #endregion

    #region 公共方法

    /// <summary>
    /// levelID defaults to 0 and is passed on only in the Create case.
    /// </summary>
    public void OpenUI(EnumMakeTeamState state, int levelID = 0)
    {
        switch (state)
        {
            case EnumMakeTeamState.None:
                break;
            case EnumMakeTeamState.Create:
                controller.SendCreateTeamReq(levelID);
                break;
            case EnumMakeTeamState.Join:
                break;
        }
    }

    public void RefreshUI(NetProto.Proto.form_team_info fti)
    {
        // Needs OnLoad to have run first, since spineInfo and headInfoList are only created there.
        spineInfo.SetData();
        for (int i = 0; i < 2; i++)
        {
            headInfoList[i].SetData();
        }
    }

    #endregion
    //射手组件
    public class PlayerInfo
    {
        /// <summary>
        /// Subclass constructors fill these fields; the base SetData and SetCaptain do nothing.
        /// </summary>
        protected Transform root;
        protected Text playerName;
        protected Text playerLevel;
        protected Transform captainObj;

        public virtual void SetData()
        {
        }

        public virtual void SetCaptain()
        { }
    }

    public class ShowSpinPlayerInfo : PlayerInfo
    {
        private Text nameShadow;
        private Spine.Unity.SkeletonAnimation roleSpin;

        /// <summary>
        /// Transform.Find returns null for a missing child, so any absent child except "captain"
        /// makes the following GetComponent call throw.
        /// </summary>
        public ShowSpinPlayerInfo(Transform trans)
        {
            this.root = trans;
            this.playerName = trans.Find("name").GetComponent<Text>();
            this.nameShadow = trans.Find("nameShadow").GetComponent<Text>();
            this.playerLevel = trans.Find("lv").GetComponent<Text>();
            this.captainObj = trans.Find("captain");
            this.roleSpin = trans.Find("spin_SkeletonRenderer").GetComponent<Spine.Unity.SkeletonAnimation>();
        }

        public override void SetData()
        {
            // Deactivating root hides the whole display, including name, level and Spine model.
            root.gameObject.SetActive(false);
        }
    }
    //头手组件
    public class ShowHeadPlayerInfo : PlayerInfo
    {
        private Image headerImg;
        private GameObject invitaPlayer;

        public ShowHeadPlayerInfo(Transform trans)
        {
            this.root = trans;
            // The slot has an "empty" child and a "ready" subtree that holds the portrait, name
            // and level.
            this.invitaPlayer = trans.Find("empty").gameObject;
            this.headerImg = trans.Find("ready/rolemask/role").GetComponent<Image>();
            this.playerName = trans.Find("ready/name").GetComponent<Text>();
            this.playerLevel = trans.Find("ready/LV").GetComponent<Text>();
        }

        public override void SetData()
        {
            root.gameObject.SetActive(false);
        }

    }
}
