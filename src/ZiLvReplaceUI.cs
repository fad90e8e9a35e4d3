/*
 * Compares a stored discipline record for a level with a new war report and lets the player
 * replace the old record with the new one. ShowUI stores the report and shows the panel. OnVisible
 * then calls SetInfo, which fills the left column from the saved record and the right column from
 * the report. The confirm button sends a replace request for the report's level with the current
 * battle formation and then hides the panel. Because the report is not cleared on hide, showing
 * the panel again without ShowUI displays the previous report.
 */
using Game.Config;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZiLvReplaceUI : UIBase<ZiLvReplaceUI>
{

    private GameObject btn_Close;
    private GameObject btn_denglu;

    private Text text_zlys;
    private Text text_zhqd;
    private Text text_nyxh;
    private Text text_wzxh;
    private Text text_rlxh;
    private Text text_zjxh;
    private Text text_zlys_2;
    private Text text_zhqd_2;
    private Text text_nyxh_2;
    private Text text_wzxh_2;
    private Text text_rlxh_2;
    private Text text_zjxh_2;
    private Text text_fightNum;


    /// <summary>
    /// The item text lists and image lists are index-paired: slot i of listText1 goes with
    /// listImg1[i], and likewise for the second pair. Each pair has three slots.
    /// </summary>
    List<Text> listText1;
    List<Text> listText2;
    List<Image> listImg1;
    List<Image> listImg2;
    war_report m_war_report;

    #region 覆盖

    public override string ComponentName { get { return "ZiLvReplaceUI"; } }
    public override EnumUIType ComponentType { get { return EnumUIType.Tips; } }
    protected override string ComponentPath { get { return "ZiLvReplaceUI"; } }

    protected override void OnLoad()
    {
        btn_Close = GetUIObject("Center/btn_quxiao");
        btn_denglu = GetUIObject("Center/btn_denglu");

        text_zlys = GetUIObject("Center/Text/text_zlys").GetComponent<Text>();
        text_zhqd = GetUIObject("Center/Text/text_zhqd").GetComponent<Text>();
        text_nyxh = GetUIObject("Center/Text/text_nyxh").GetComponent<Text>();
        text_wzxh = GetUIObject("Center/Text/text_wzxh").GetComponent<Text>();
        text_rlxh = GetUIObject("Center/Text/text_rlxh").GetComponent<Text>();
        text_zjxh = GetUIObject("Center/Text/text_zjxh").GetComponent<Text>();
        text_zlys_2 = GetUIObject("Center/Text/text_zlys_2").GetComponent<Text>();
        text_zhqd_2 = GetUIObject("Center/Text/text_zhqd_2").GetComponent<Text>();
        text_nyxh_2 = GetUIObject("Center/Text/text_nyxh_2").GetComponent<Text>();
        text_wzxh_2 = GetUIObject("Center/Text/text_wzxh_2").GetComponent<Text>();
        text_rlxh_2 = GetUIObject("Center/Text/text_rlxh_2").GetComponent<Text>();
        text_zjxh_2 = GetUIObject("Center/Text/text_zjxh_2").GetComponent<Text>();
        text_fightNum = GetUIObject("Center/Text/text_fightNum").GetComponent<Text>();


        listText1 = new List<Text>();
        listText1.Add(text_wzxh);
        listText1.Add(text_rlxh);
        listText1.Add(text_zjxh);
        listText2 = new List<Text>();
        listText2.Add(text_wzxh_2);
        listText2.Add(text_rlxh_2);
        listText2.Add(text_zjxh_2);

        listImg1 = new List<Image>();
        listImg2 = new List<Image>();
        Image img = null;
        // img_1 to img_3 go to the saved-record column and img_4 to img_6 go to the new-report
        // column.
        for (int i = 1; i < 7; i++)
        {
            img = GetUIObject(string.Format("Center/Img/img_{0}",i)).GetComponent<Image>();
            if (i < 4)
            {
                listImg1.Add(img);
            }
            else
            {
                listImg2.Add(img);
            }
        }

        PointerEventTrigger.Get(btn_Close).onClick = OnClickCloseBtn;
        PointerEventTrigger.Get(btn_denglu).onClick = OnClick_btn_denglu;
    }

    protected override void OnUnLoad()
    {
        listText1.Clear();
        listText2.Clear();
        listImg1.Clear();
        listImg2.Clear();
    }

    protected override void OnVisible()
    {
        SetInfo();
    }

    protected override void OnDisVisible()
    {
    }
    #endregion

    void OnClickCloseBtn(PointerEventData data)
    {
        Debug.Log("OnClickCloseBtn");
        SetVisible(false, 0);
    }

    /// <summary>
    /// The level id comes from the stored report, and the team is whatever formation the user
    /// currently has selected, not one taken from the report.
    /// </summary>
    void OnClick_btn_denglu(PointerEventData data)
    {
        Debug.Log("OnClick_btn_denglu");
        discipline_info info = new discipline_info();
        info.levelid = m_war_report.currentData.TongGuanLevelid;
        info.teamid = Singleton<UserManager>.Instance.BattleFormationID;
        NetCore.Instance.Send(ENetMsgId.replace_discipline_data_req, info);
        SetVisible(false, 0);
    }
    /// <summary>
    /// The report must be stored before SetVisible, because OnVisible reads it through SetInfo.
    /// </summary>
    public void ShowUI(war_report data)
    {
        m_war_report = data;
        SetVisible(true, 1);
    }

    void SetInfo()
    {
        // If no report was given, the panel hides itself at once.
        if (m_war_report == null)
        {
            SetVisible(false, 0);
            return;
        }
        // The shown number is the length of the report's path array.
        text_fightNum.text = m_war_report.currentData.TongGuanPath.Length.ToString();

        disciplineData_info olddata = CommonFunction.GetOlddisciplineData_info(m_war_report.currentData.TongGuanLevelid);
        // The left column is filled only when a saved record exists for this level.
        if (olddata != null)
        {
            //旧数据
            Dictionary<int, int> dicd1 = CommonFunction.Get_item_info_dictionary(olddata.DisciplineItem);
            // The display order follows the dictionary's key enumeration. Only the first three
            // item ids get a slot; extra items are not shown.
            List<int> itemIds = new List<int>(dicd1.Keys);
            text_zlys.text = CommonFunction.GetTimeShow((int)olddata.DisciplineTime);
            text_zhqd.text = ((int)olddata.DisciplineQiangdu).ToString();
            text_nyxh.text = olddata.DisciplineShipCostEnergy.ToString();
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

        }


        //新数据
        Dictionary<int, int> dicd = CommonFunction.Get_item_info_dictionary(m_war_report.currentData.TongGuanItem);
        List<int> list = new List<int>(dicd.Keys);
        text_zlys_2.text = CommonFunction.GetTimeShow((int)m_war_report.currentData.TongGuanTime);
        // The new strength is computed from the user's current battle warship list, unlike the
        // other new-column values, which come from the report.
        text_zhqd_2.text = CommonFunction.GetFightCapacity(Singleton<UserManager>.Instance.GetWarShipBattleList()).ToString();
        text_nyxh_2.text = m_war_report.currentData.TongGuanShipCostEnergy.ToString();
        for (int i = 0; i < listText2.Count; i++)
        {
            if (list.Count > i)
            {
                listText2[i].text = dicd[list[i]].ToString();
                if (listImg2.Count > i)
                {
                    bool isCanOpen = false;
                    Sprite itemSprite = CommonFunction.GetItemBigIcon(list[i],out isCanOpen);
                    listImg2[i].sprite = itemSprite;
                }
            }
        }
    }
}
