/*
 * Result banner for a finished commission. OnLoad caches three translation configs and two pairs
 * of Text components from the effect hierarchy. Show then makes the panel visible, writes the team
 * id into both team texts and writes one of two finish messages into both finish texts.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using Game.UI;
using Game.Config;

public class CommissionFinishUI : UIBase<CommissionFinishUI>
{

    private CommissionFinishController controller;
    #region 成员变量
    private TranslationConfig font_Team;
    private TranslationConfig font_Over;
    private TranslationConfig font_BeautifulOver;
    /// <summary>
    /// OnLoad fills each list with an outer text and one nested beneath it, and both receive
    /// identical content.
    /// </summary>
    private List<Text> teamTexts = new List<Text>();
    private List<Text> finishTexts = new List<Text>();
    #endregion

    #region 属性

    public override string ComponentName
    {
        get
        {
            return "CommissionFinishUI";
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
            return "CommissionFinishUI";
        }
    }

    #endregion

    #region 方法

    public override void SetController(Controller c)
    {
        controller = c as CommissionFinishController;
    }


    public void Show(string teamId, bool special)
    {
		// The panel becomes visible before the texts are written; while the lists are still empty,
		// the loops change nothing.
		SetVisible(true, 1);
		for (int i = 0; i < teamTexts.Count; ++i)
        {
            font_Team.SetText(teamTexts[i], teamId);
        }
        for (int i = 0; i < finishTexts.Count; ++i)
        {
            // When special is true, every finish text gets the font_BeautifulOver wording instead
            // of font_Over.
            if (special)
            {
                font_BeautifulOver.SetText(finishTexts[i]);
            }else
            {
                font_Over.SetText(finishTexts[i]);
            }
        }
    }

    protected override void OnLoad()
    {
        font_Team = DataCenter.Instance.GetConfigData<TranslationConfig>(67991);
        font_Over = DataCenter.Instance.GetConfigData<TranslationConfig>(67989);
        font_BeautifulOver = DataCenter.Instance.GetConfigData<TranslationConfig>(67990);
        // Each path yields the first Text found on that object or below it.
        teamTexts = new List<Text>(new Text[] { GetUIObject("FX_weituo_03/TextGroup (1)/Text_2 (1)").GetComponentInChildren<Text>(), GetUIObject("FX_weituo_03/TextGroup (1)/Text_2 (1)/Text_2").GetComponentInChildren<Text>()});
        finishTexts = new List<Text>(new Text[] { GetUIObject("FX_weituo_03/TextGroup (1)/Text (1)").GetComponentInChildren<Text>(), GetUIObject("FX_weituo_03/TextGroup (1)/Text (1)/Text").GetComponentInChildren<Text>() });

    }

    protected override void OnVisible()
    {

    }

    protected override void OnDisVisible()
    {

    }

    protected override void OnUnLoad()
    {

    }

    #endregion
}
