/*
 * Shows the discipline setup panel for one level and team and sends the start request. ShowUI
 * stores the level, team and level config, then shows the panel. OnVisible resets the strength
 * value, fills the title and the saved record through SetInfo, and picks a random tip. UpdateIcon
 * draws the team's ship icons and sets m_qiangdu from the team's fight capacity, and the start
 * button sends that value. Clicking a ship slot switches to the formation editor for this level
 * and hides this panel.
 */
using System.Collections.Generic;
using Game.UI;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using NetProto.Proto;
using NetProto.Api;
using NetProto;
using Manager;
using Game.Config;
using Summoner;
using DG.Tweening;

public class ZiLvUI : UIBase<ZiLvUI>
{
    GameObject btn_Close;
    GameObject btn_man;
    GameObject btn_start_zl;

    Text text_tip;
    Text text_title;
    Text text_zlys;
    Text text_zhqd;
    Text text_nyxh;
    Text text_wzxh;
    Text text_rlxh;
    Text text_zjxh;
    Text text_fightNum;

    Text text_zhqd2;

    List<Image> listImg1;
    List<Text> listText1;
    /// <summary>
    /// The six ship slots of the team; each one opens the formation editor when clicked.
    /// </summary>
    List<Image> list_img_icon;

    /// <summary>
    /// Index of the tip currently shown in the tip list, used as the base for the next random pick.
    /// </summary>
    int currChangeTxtIndex;

    /// <summary>
    /// A value of -1 means no team: UpdateIcon then shows empty frames in all slots and computes
    /// strength from an empty list. OnDisVisible sets this value.
    /// </summary>
    int teamId;
    int levelId;

    /// <summary>
    /// Fight capacity of the shown team. It is set by UpdateZhqd2 and sent in the start request.
    /// </summary>
    int m_qiangdu;

    LevelConfig m_config;
    #region 覆盖
    public override string ComponentName { get { return "ZiLvUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Tips; } }
    protected override string ComponentPath { get { return "ZiLvUI"; } }

    protected override void OnLoad()
    {
        btn_Close = GetUIObject("CloseBtn");
        btn_man = GetUIObject("LeftDown/btn_man");
        btn_start_zl = GetUIObject("Center/btn_start_zl");

        text_tip = GetUIObject("LeftDown/text_tip").GetComponent<Text>();
        text_title = GetUIObject("Center/Text/text_title").GetComponent<Text>();
        text_zlys = GetUIObject("Center/Text/text_zlys").GetComponent<Text>();
        text_zhqd = GetUIObject("Center/Text/text_zhqd").GetComponent<Text>();
        text_nyxh = GetUIObject("Center/Text/text_nyxh").GetComponent<Text>();
        text_wzxh = GetUIObject("Center/Text/text_wzxh").GetComponent<Text>();
        text_rlxh = GetUIObject("Center/Text/text_rlxh").GetComponent<Text>();
        text_zjxh = GetUIObject("Center/Text/text_zjxh").GetComponent<Text>();
        text_fightNum = GetUIObject("Center/Text/text_fightNum").GetComponent<Text>();
        text_zhqd2 = GetUIObject("Center/qiangdu/text_qiangdu").GetComponent<Text>();

        PointerEventTrigger.Get(btn_Close).onClick = OnClickCloseBtn;
        PointerEventTrigger.Get(btn_man).onClick = OnClick_btnMan;
        PointerEventTrigger.Get(btn_start_zl).onClick = OnClick_btn_start_zl;

         listText1 = new List<Text>();
        listText1.Add(text_wzxh);
        listText1.Add(text_rlxh);
        listText1.Add(text_zjxh);
        listImg1 = new List<Image>();
        Image img = null;
        for (int i = 1; i < 4; i++)
        {
            img = GetUIObject(string.Format("Center/Img/img_{0}",i)).GetComponent<Image>();
            listImg1.Add(img);
        }

        list_img_icon = new List<Image>();
        for (int i = 0; i < 6; i++)
        {
            img = GetUIObject(string.Format("Center/btns/btn_{0}",i)).GetComponent<Image>();
            list_img_icon.Add(img);
            PointerEventTrigger.Get(img.gameObject).onClick = OnClickIcon;
        }


    }

    protected override void OnUnLoad()
    {
        list_img_icon.Clear();
        listText1.Clear();
        listImg1.Clear();
    }

    protected override void OnVisible()
    {
        // Resetting this first means a stale value cannot be sent if the capacity is not
        // recomputed; SetInfo ends by calling UpdateIcon, which sets it again.
        m_qiangdu = 0;
        SetInfo();
        OnClick_btnMan(null);
    }

    protected override void OnDisVisible()
    {
        teamId = -1;
    }
    #endregion

    void OnClickIcon(PointerEventData data)
    {
        Debug.Log("OnClickIcon");
        // The formation editor gets levelId*100+1. For example, level 305 passes 30501.
        UIBase<BattleFormationUI>.Instance.ShowUI(EnumBattleFormationState.Zilv, levelId * 100 + 1,1);
        UIManager.Instance.Forward(UIBase<BattleFormationUI>.Instance);
        SetVisible(false, 0);
    }

    void OnClickCloseBtn(PointerEventData data)
    {
        Debug.Log("OnClickCloseBtn");
        SetVisible(false, 0);
    }

    void OnClick_btnMan(PointerEventData data)
    {
        Debug.Log("OnClick_btnMan");
        List<int> list = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(69).Condition2List;
        if (list.Count == 0)
        {
            return;
        }

        // The offset is drawn from [0, count) and added to the current index. Since the current
        // index is below count, one subtraction is enough to wrap. Example: count 5, current 3,
        // offset 4 gives 7, which wraps to 2. An offset of 0 shows the same tip again.
        int offset = UnityEngine.Random.Range(0, list.Count);

        int index = currChangeTxtIndex + offset;

        if (index >= list.Count)
        {
            index -= list.Count;
        }

        int languageId = list[index];
        TranslationConfig configTranslationConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(languageId);
        if (configTranslationConfig != null)
        {
            if (text_tip != null)
            {
                // The chosen tip text is written into text_tip through SetText on this fixed
                // translation entry, not assigned directly.
                TranslationConfig configTranslationConfig_S = DataCenter.Instance.GetConfigData<TranslationConfig>(11019182);
                configTranslationConfig_S.SetText(text_tip, configTranslationConfig.text);
            }
            else
            {
                text_tip.text = configTranslationConfig.text;
            }
        }
        currChangeTxtIndex = index;
    }

    void OnClick_btn_start_zl(PointerEventData data)
    {
        Debug.Log("OnClick_btn_start_zl");
        discipline_info info = new discipline_info();
        info.levelid = this.levelId;
        // The team id is narrowed to a byte here, as it is in UpdateIcon. The panel stays open
        // after the request is sent.
        info.teamid = (byte)teamId;
        info.qiangdu = m_qiangdu;

        Debug.Log(teamId);
        Debug.Log(Singleton<UserManager>.Instance.BattleFormationID);
        NetCore.Instance.Send(ENetMsgId.start_discipline_req, info);
    }
    /// <summary>
    /// All three fields must be set before SetVisible, because OnVisible uses them through SetInfo.
    /// </summary>
    public void ShowUI(int levelid, int teamid)
    {
        levelId = levelid;
        teamId = teamid;
        m_config = DataCenter.Instance.GetConfigData<LevelConfig>(levelid);
        SetVisible(true, 1);
    }

    void SetInfo()
    {
        string missionName = DataCenter.Instance.GetConfigData<TranslationConfig>(m_config.nameTrans).text;
        // The label is the first digit, a dash, then the last digit of the level id. For example,
        // 305 becomes "3-5".
        string levelname = levelId.ToString().Substring(0, 1) + "-" + levelId.ToString().Substring(levelId.ToString().Length - 1, 1);
        text_title.text = missionName + "  " + levelname;
        disciplineData_info data = CommonFunction.GetOlddisciplineData_info(levelId);
        if (data != null)
        {
            //旧数据
            Dictionary<int, int> dicd1 = CommonFunction.Get_item_info_dictionary(data.DisciplineItem);
            List<int> itemIds = new List<int>(dicd1.Keys);
            text_zlys.text = CommonFunction.GetTimeShow((int)data.DisciplineTime);
            text_zhqd.text = ((int)data.DisciplineQiangdu).ToString();
            text_nyxh.text = data.DisciplineShipCostEnergy.ToString();
            // As in the replace panel, up to three items are shown, in dictionary key order, each
            // with its count and big icon.
            for (int i = 0; i < listText1.Count; i++)
            {
                if (itemIds.Count > i)
                {
                    listText1[i].text = dicd1[itemIds[i]].ToString();
                    if (listImg1.Count > i)
                    {
                        bool isCanOpen = false;
                        Sprite itemSprite = CommonFunction.GetItemBigIcon(itemIds[i],out isCanOpen);
                        listImg1[i].sprite = itemSprite;
                    }
                }
            }
            text_fightNum.text = data.DisciplinePath.Length.ToString();
        }
        else
        {
            Debug.Log("旧的自律数据没有找到");
        }

        
        UpdateIcon();
    }

    void UpdateZhqd2(int num)
    {
        text_zhqd2.text = num.ToString();
        m_qiangdu = num;
    }

    void UpdateIcon()
    {
        List<WarShipProfile> list = new List<WarShipProfile>();
        if (teamId != -1)
        {
           // The team's warship group replaces the empty list; slots past the group's size get the
           // closed-frame sprite.
           list = Singleton<UserManager>.Instance.GetFormationProfile((byte)teamId).WarshipGroup;
        }
        for (int i = 0; i < list_img_icon.Count; i++)
        {
            if (i < list.Count)
            {
                Sprite sprite = AssetManager.LoadSpriteSync(list[i].SkinIconMax);
                list_img_icon[i].sprite = sprite;
            }
            else
            {
                list_img_icon[i].sprite = AssetManager.FetchSpriteSync("NewFrame", "new_frame_close");
            }
        }

        UpdateZhqd2(CommonFunction.GetFightCapacity(list));
    }
}
