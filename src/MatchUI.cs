/*
 * Drives a match-making panel. OnLoad caches child objects by path and wires click handlers. Each
 * time the panel becomes visible, InitBaseUI resets the energy icons, score, countdown, tip and
 * match state. Each update redraws the energy icons from the controller's counts plus a local
 * adjustment. Pressing battle switches to the Matching state, lowers the icon count by one and,
 * after 2.5 seconds, asks the controller for a PVP match. OnUnLoad stops that pending request and
 * the controller's own coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Game.Config;

public class MatchUI : Game.UI.UIBase<MatchUI>
{
    private MatchController controller;
    private GameObject close_button;
    private GameObject BattleButton;
    private GameObject EnegyTip;
    private Image TicketImage;
    private Text CountDown;
    private Text Score;
    /// <summary>
    /// Gates OnClose. SetTermActive writes it together with the visuals, while the CurState setter
    /// writes only the field.
    /// </summary>
    private EnumMatchState curState = EnumMatchState.MatchStart;
    private GameObject termEffect;
    private Animation termMatch02;
    private Animation termMatch03;
    private GameObject findEnemy;
    private GameObject tip;
    private Text tipText;
    /// <summary>
    /// Added to the controller's counts when drawing icons, so a spent energy shows at once, before
    /// the controller's counts change. It is -1 after pressing battle and is reset to 0 by
    /// InitBaseUI.
    /// </summary>
    private int tempEnegy = 0;
    /// <summary>
    /// Index into the tip list of the last tip chosen; the next pick is offset from it.
    /// </summary>
    private int currChangeTxtIndex;
    /// <summary>
    /// The icons bg1 to bg5, in order. Icon i is active only when the energy total is greater than
    /// i.
    /// </summary>
    private List<GameObject> energys = new List<GameObject>();

    public MatchUI()
    {
    }

    public override string ComponentName
    {
        get { return "MatchUI"; }
    }

    public override Game.UI.EnumUIType ComponentType
    {
        get { return Game.UI.EnumUIType.Camp; }
    }
    protected override string ComponentPath
    {
        get { return "MatchUI"; }
    }

    public override void SetController(global::Controller c)
    {
        controller = c as MatchController;
    }
    /// <summary>
    /// Changes only the stored state. Objects and animations keep their current look until
    /// SetTermActive runs.
    /// </summary>
    public EnumMatchState CurState
    {
        set
        {
            curState = value;
        }
    }
    protected override void OnVisible()
    {
        InitBaseUI();
    }

    protected override void OnLoad()
    {
        Transform trans = thisGameObject.transform;
        close_button = GetUIObject(trans, "close_button");
        GameObject problackpack = GetUIObject(trans, "black");
        PointerEventTrigger.Get(close_button).onClick = OnClose;
        // Both the close button and the backdrop route to OnClose, so either one closes the panel,
        // subject to the state check there.
        PointerEventTrigger.Get(problackpack).onClick = OnClose;

        BattleButton = GetUIObject(trans, "matchInfo/Btn/BattleButton01");
        EnegyTip = GetUIObject(trans, "matchInfo/Btn/txt");
        termEffect = GetUIObject(trans, "TermGather/role/effect_1");
        termMatch02 = GetUIObject(trans, "TermGather/role").GetComponent<Animation>();
        termMatch03 = GetUIObject(trans, "TermGather/role/line").GetComponent<Animation>();
        findEnemy = GetUIObject(trans, "TermGather/findEnemy");
        PointerEventTrigger.Get(BattleButton).onClick = Match_PS_NTE;
        // Cleared before filling, so a repeated load keeps exactly five entries.
        energys.Clear();
        for (int i = 1; i <= 5; i++)
        {
            GameObject energy = GetUIObject(trans, "matchInfo/Ticket/energy/bg" + i);
            energys.Add(energy);
        }
        CountDown = GetUIObject(trans, "matchInfo/Ticket/CountDown").GetComponent<Text>();
        Score = GetUIObject(trans, "matchInfo/CurrentScore/TextNum").GetComponent<Text>();
        tip = GetUIObject(thisTransform, "tip/role");
        PointerEventTrigger.Get(tip).onClick = onTipClick;
        tipText = GetUIObject(thisTransform, "tip/txt").GetComponent<Text>();

    }
    protected override void OnUnLoad()
    {
        // Stopping the coroutine here keeps Matching from sending a match request after the panel
        // unloads.
        if (MatchingCoroutine != null)
        {
            Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(MatchingCoroutine);
            MatchingCoroutine = null;
        }
        controller.StopMatchEndReadyGotoBattleCoroutine();
    }

    protected override void OnUpdate()
    {
        // Example: RemainTimes 2, AddTimes 1 and tempEnegy -1 give 2, so icons 0 and 1 show. If 2
        // is below MaxTimes, the countdown is refreshed too.
        int frame = controller.RemainTimes + controller.AddTimes + tempEnegy;
        // The countdown text changes only while the total is below MaxTimes; at the cap it keeps
        // its last value.
        if (frame < controller.MaxTimes)
        {
            if (CountDown != null)
            {
                TranslationConfig tConfigdata1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019179);
                tConfigdata1.SetText(CountDown, controller.CaculateCountDown());
            }
            else
            {
                CountDown.text = controller.CaculateCountDown();
            }

            
        }
        for (int i = 0; i < energys.Count; i++)
        {
            energys[i].SetActive(frame > i);
        }
    }

    private void InitBaseUI()
    {
        tempEnegy = 0;
        int frame = controller.RemainTimes + controller.AddTimes + tempEnegy;
        for (int i = 0; i < energys.Count; i++)
        {
            energys[i].SetActive(frame > i);
        }
        if (Score != null)
        {
            TranslationConfig tConfigdata1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019180);
            tConfigdata1.SetText(Score, Singleton<UserManager>.Instance.PvpScore + string.Empty);
        }
        else
        {
            Score.text = Singleton<UserManager>.Instance.PvpScore + string.Empty;
        }

        if (CountDown != null)
        {
            TranslationConfig tConfigdata1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019181);
            tConfigdata1.SetText(CountDown, controller.CaculateCountDown());
        }
        else
        {
            CountDown.text = controller.CaculateCountDown();
        }

        
        // Every time the panel becomes visible, it starts back in MatchStart.
        SetTermActive(EnumMatchState.MatchStart);
        ChangeTipText();
    }
    /// <summary>
    /// Each branch sets the same four objects and two animations. Only MatchStart shows the battle
    /// button and its text. Matching shows the effect and plays the role animation. MatchEnd shows
    /// findEnemy and plays the line animation.
    /// </summary>
    public void SetTermActive(EnumMatchState type)
    {
        curState = type;
        if (curState == EnumMatchState.MatchStart)
        {
            findEnemy.SetActive(false);
            termEffect.SetActive(false);
            BattleButton.SetActive(true);
            EnegyTip.SetActive(true);
            termMatch02.Stop();
            termMatch03.Stop();
        }
        else if (curState == EnumMatchState.Matching)
        {
            findEnemy.SetActive(false);
            termEffect.SetActive(true);
            BattleButton.SetActive(false);
            EnegyTip.SetActive(false);
            termMatch02.Play();
            termMatch03.Stop();
        }
        else if (curState == EnumMatchState.MatchEnd)
        {
            findEnemy.SetActive(true);
            termEffect.SetActive(false);
            BattleButton.SetActive(false);
            EnegyTip.SetActive(false);
            termMatch02.Stop();
            termMatch03.Play();
        }
    }

    void onTipClick(UnityEngine.EventSystems.PointerEventData data)
    {
        ChangeTipText();
    }

    void ChangeTipText()
    {
        List<int> tipList = Singleton<DataCenter>.Instance.GetConfigData<MiscellaneousConfig>(47).Condition2List;
        // With no tip ids configured, the text and the stored index stay unchanged.
        if (tipList.Count == 0)
        {
            return;
        }
        // Both the offset and the stored index are below Count, so one subtraction wraps the sum.
        // Example: Count 5, stored index 3, offset 4 gives 7, which wraps to 2. An offset of 0
        // picks the same tip again.
        int randomIndex = UnityEngine.Random.Range(0, tipList.Count);
        int index = currChangeTxtIndex + randomIndex;
        if (index >= tipList.Count)
        {
            index = index - tipList.Count;
        }
        int languageId = tipList[index];
        TranslationConfig tipTxtConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(languageId);
        if (tipTxtConfig != null)
        {
            if (tipText != null)
            {
                TranslationConfig tConfigdata1 = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11019182);
                tConfigdata1.SetText(tipText, tipTxtConfig.text);
            }
            else
            {
                tipText.text = tipTxtConfig.text;
            }
            
        }
        // The index is stored even when no translation is found for the chosen id.
        currChangeTxtIndex = index;
    }


    private void OnClose(UnityEngine.EventSystems.PointerEventData data)
    {
        // Clicks are ignored unless the state is MatchStart, so the panel cannot close while
        // matching. On close it hides itself and shows PortUI.
        if (curState == EnumMatchState.MatchStart)
        {
            termMatch02.Stop();
            termMatch03.Stop();
            SetVisible(false, 0);
            Game.UI.UIBase<PortUI>.Instance.SetVisible(true, 0);
        }
    }

	void Match_PS_NTE(UnityEngine.EventSystems.PointerEventData data)
    {
        // Only the controller's counts are checked here; tempEnegy is not included.
        if ((controller.RemainTimes + controller.AddTimes) > 0)
        {
            SetTermActive(EnumMatchState.Matching);
            // Drops the shown icon count by one right away.
            tempEnegy = -1;
            MatchingCoroutine = Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(Matching());
        }
        else
        {
            TranslationConfig tipTxtConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(50253);
            Game.UI.UIBase<ShowTipsUI>.Instance.ShowTips(tipTxtConfig.text, 1);
        }
       
    }

    /// <summary>
    /// Handle kept so OnUnLoad can stop a pending request.
    /// </summary>
    Coroutine MatchingCoroutine;

    IEnumerator Matching()
    {
        // The match request goes out 2.5 seconds after the battle press, while the Matching
        // visuals play.
        yield return StaticCoroutine.WaitForSecond(2.5f);
        controller.Battle_PVP_MatchReq();
    }
   

    void MachReqSuccess()
    {
    }

    /// <summary>
    /// The states SetTermActive handles: MatchStart is idle, Matching is searching, and MatchEnd
    /// means an enemy was found.
    /// </summary>
    public enum EnumMatchState
    {
        MatchStart,
        Matching,
        MatchEnd,
    }
}
