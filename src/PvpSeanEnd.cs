/*
 * Shows an end-of-season summary of the steps and scores for three arena types, and the player can
 * close it by tapping the background only after three seconds. OnLoad caches the three step and
 * score texts. InitData then reads the arena info, puts the texts into lists by slot and starts
 * the three-second timer that sets isClose. FreshUI fills every slot with defaults and overwrites
 * the ones present in the arena info.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto;
using NetProto.Proto;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;




public class PvpSeanEnd : UIBase<PvpSeanEnd>
{
    PvpController controller;
    Text WeiJ1;
    Text MaxScore1;

    Text WeiJ2;
    Text MaxScore2;

    Text WeiJ3;
    Text MaxScore3;

    /// <summary>
    /// Index 0 to 2 matches an arenatype value, and FreshUI picks the text to write by that index,
    /// so arenatype must stay in that range.
    /// </summary>
    List<Text> WeiJList = new List<Text>();
    List<Text> MaxScoreList = new List<Text>();


    arena_basic_info AreanInfo;
    /// <summary>
    /// Set by the Close coroutine after three seconds; the background click handler ignores taps
    /// until then and clears the flag again when it hides the panel.
    /// </summary>
    bool isClose;
    public override string ComponentName
    {
        get
        {
            return "PvpSeanEnd";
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
            return "PvpSeanEnd";
        }
    }

    public override void SetController(Controller c)
    {
        this.controller = c as PvpController;
    }
    protected override void OnInit()
    {
        base.OnInit();
    }
    protected override void OnLoad()
    {

        WeiJ1 = GetUIObject("mian/1/weijie/num").GetComponent<Text>();
        MaxScore1 = GetUIObject("mian/1/scoreNum").GetComponent<Text>();
        WeiJ2 = GetUIObject("mian/2/weijie/num").GetComponent<Text>();
        MaxScore2 = GetUIObject("mian/2/scoreNum").GetComponent<Text>();

        WeiJ3 = GetUIObject("mian/3/weijie/num").GetComponent<Text>();
        MaxScore3 = GetUIObject("mian/3/scoreNum").GetComponent<Text>();
        // The onClick delegate binds to the Close overload taking PointerEventData, not to the
        // timer coroutine.
        EventTriggerListener.Get(GetUIObject("BG")).onClick = Close;

        InitData();
        FreshUI();
        OnInit();
    }

    public void ShowUI()
    {
        SetVisible(true, 1);
    }
    private void InitData()
    {
        AreanInfo = Singleton<UserManager>.Instance.GetArenaInfo();
        WeiJList.Clear();
        WeiJList.Add(WeiJ1);
        WeiJList.Add(WeiJ2);
        WeiJList.Add(WeiJ3);
        MaxScoreList.Clear();
        MaxScoreList.Add(MaxScore1);
        MaxScoreList.Add(MaxScore2);
        MaxScoreList.Add(MaxScore3);
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(Close());
    }


    IEnumerator Close()
    {
        yield return new WaitForSeconds(3);
        isClose = true;
    }

    void FreshUI()
    {
        TranslationConfig name = DataCenter.Instance.GetConfigData<TranslationConfig>(78876);
        TranslationConfig weijidec = DataCenter.Instance.GetConfigData<TranslationConfig>(78875);

        TranslationConfig stepdec= DataCenter.Instance.GetConfigData<TranslationConfig>(78877);
        // Defaults shown for any slot the arena info doesn't cover: the step label and a score of
        // "0".
        stepdec.SetText(WeiJ1);
        name.SetText(MaxScore1, "0");
        stepdec.SetText(WeiJ2);
        name.SetText(MaxScore2, "0");
        stepdec.SetText(WeiJ3);
        name.SetText(MaxScore3, "0");


        for (int i = 0; i < AreanInfo.arenaInfo.Length; i++)
        {

            weijidec.SetText(WeiJList[AreanInfo.arenaInfo[i].arenatype], AreanInfo.arenaInfo[i].step);
            // The score text gets the step before its last change, step minus stepchange; for
            // example, step 7 with stepchange 2 shows 5.
            name.SetText(MaxScoreList[AreanInfo.arenaInfo[i].arenatype], AreanInfo.arenaInfo[i].step - AreanInfo.arenaInfo[i].stepchange);
           
        }

    }

    void Close(PointerEventData eventData)
    {
        if (!isClose)
        {
            return;
        }
        isClose = false;
        SetVisible(false, 0);
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
    }
}
