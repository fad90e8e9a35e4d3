/*
 * Shows an arena opponent-selection screen for the player. InitData must run before OnLoad,
 * because OnLoad reads the team, difficulty, win count and enemies that InitData stored. OnLoad
 * then sets the difficulty titles, fills one child of the "main" node per enemy and starts a
 * staggered entry animation. Clicking an enemy card builds that opponent's ship list and passes
 * both teams to the controller's SendFight. Portrait textures are recorded as they load and
 * released in OnUnLoad.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using NetProto;
using NetProto.Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using Summoner;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Manager;
/// <summary>
/// 功能界面：萌战选择对手界面
/// </summary>
public class PvpSelectEnemyUI : UIBase<PvpSelectEnemyUI>
{
    private PvpSelectEnemyController controller;
    private Text Title1;
    private Text Title2;
    /// <summary>
    /// Holds the caller's list itself, not a copy, since List is a reference type.
    /// </summary>
    public List<WarShipProfile> SelfWarshipList = new List<WarShipProfile>();
    List<WarShipProfile> EnemyWarshipList = new List<WarShipProfile>();
    List<arena_match_enemy_info> EnemyList = new List<arena_match_enemy_info>();
    private Transform EnemyParnet;
    private int CurHard;
    private float CurTeamFightVlaue;
    /// <summary>
    /// Starts from the value given to InitData, then ShowEnemyInfo advances it once per enemy card.
    /// </summary>
    private int VictoryNum;
    private float PeopleNum;
    private arena_basic_type_info curselfArena;
    private arena_match_enemy_info enemyArena;
    /// <summary>
    /// Each name appears once, so OnUnLoad unloads every loaded portrait texture exactly one time.
    /// </summary>
    private List<string> _textureList = new List<string>();
    public override string ComponentName
    {
        get { return "pvpSelect"; }
    }
    #region 组件路径

    /// <summary>
    /// 组件全称
    /// </summary>
    protected override string ComponentPath
    {
        get { return "pvpSelect"; }
    }
    #endregion
    /// <summary>
    /// 界面类型
    /// </summary>
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Camp; }
    }
    public override void SetController(Controller c)
    {
        controller = c as PvpSelectEnemyController;
    }
    protected override void OnInit()
    {
        base.OnInit();
    }
    public void InitData(arena_basic_type_info _curArena, List<WarShipProfile> CurTeam, int Hard, float curfightVlaue, arena_match_info info, int vcitoynum, float peopleNum)
    {
        // EnemyList is cleared before refilling, so calling InitData again replaces the enemies
        // instead of appending to them.
        SelfWarshipList = CurTeam;
        CurHard = Hard;
        EnemyList.Clear();
        for (int i = 0; i < info.enemys.Length; i++)
        {
            EnemyList.Add(info.enemys[i]);
        }
        VictoryNum = vcitoynum;
        PeopleNum = peopleNum;
        CurTeamFightVlaue = curfightVlaue;
        curselfArena = _curArena;
    }
    protected override void OnLoad()
    {
        base.OnLoad();
        Title1 = GetUIObject("Title_noclose/Text").GetComponent<Text>();
        Title2 = GetUIObject("Title_noclose/Text (1)").GetComponent<Text>();
        EventTriggerListener.Get(GetUIObject("Title_noclose/CloseBtn")).onClick = CloseBtn;
        EnemyParnet = GetUIObject("main").transform;
        // Both calls read fields set by InitData, so InitData has to run before the screen loads.
        ChangeTitle();
        ShowEnemyInfo();

        // Started on CoroutineManager.Instance rather than on this object, so the animation runs
        // on the manager's coroutine host.
        CoroutineManager.Instance.StartCoroutine(Playertween());
    }
    private void ChangeTitle()
    {
        TranslationConfig Title1NormalConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78847);
        TranslationConfig Title2NormalConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78848);
        TranslationConfig Title1AdvancedConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78849);
        TranslationConfig Title2AdvancedConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78850);
        TranslationConfig Title1PerfectConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78851);
        TranslationConfig Title2PerfectConfig = DataCenter.Instance.GetConfigData<TranslationConfig>(78852);
        // Only 0, 1 and 2 set the titles; any other value leaves both Text components as they are.
        switch (CurHard)
        {
            case 0:
                Title1NormalConfig.SetText(Title1);
                Title2NormalConfig.SetText(Title2);
                break;
            case 1:
                Title1AdvancedConfig.SetText(Title1);
                Title2AdvancedConfig.SetText(Title2);
                break;
            case 2:
                Title1PerfectConfig.SetText(Title1);
                Title2PerfectConfig.SetText(Title2);
                break;
        }
    }
    IEnumerator Playertween()
    {
        // Each child's Animation starts 0.05 seconds after the previous one, so with three cards
        // the last starts at 0.1 seconds.
        for (int i = 0; i < EnemyParnet.childCount; i++)
        {
            EnemyParnet.GetChild(i).GetComponent<Animation>().Play();
            yield return new WaitForSeconds(0.05f);
        }
    }
    private void ShowEnemyInfo()
    {
        for (int i = 0; i < EnemyList.Count; i++)
        {
            // Needs at least as many children under "main" as there are enemies, or GetChild
            // throws for the extra index.
            Transform p = EnemyParnet.GetChild(i);
            TranslationConfig configCshwl = DataCenter.Instance.GetConfigData<TranslationConfig>(78880);
            configCshwl.SetText(p.Find("item/name/weijienum").GetComponent<Text>(), EnemyList[i].enemystep);
            TranslationConfig configCsmc = DataCenter.Instance.GetConfigData<TranslationConfig>(78878);
            configCsmc.SetText(p.Find("item/name/name").GetComponent<Text>(), EnemyList[i].enemyrolename);
            TranslationConfig configCsdj = DataCenter.Instance.GetConfigData<TranslationConfig>(78879);
            configCsdj.SetText(p.Find("item/name/num2").GetComponent<Text>(), EnemyList[i].enemyroleLevel);
            TranslationConfig configCszhz = DataCenter.Instance.GetConfigData<TranslationConfig>(78881);
            configCszhz.SetText(p.Find("item/battle/FigthtCapacityText").GetComponent<Text>(), EnemyList[i].enemycombatEffectiveness);
            ShipFigureConfig figureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(EnemyList[i].enemyheadIcon);
            Texture t = AssetManager.LoadTextureSync(figureConfig.roleName);
            p.Find("item/role/img").GetComponent<RawImage>().texture = t;
            if (!_textureList.Contains(figureConfig.roleName))
            {
                _textureList.Add(figureConfig.roleName);
            }
            p.Find("item/role/img").GetComponent<RawImage>().texture = AssetManager.LoadTextureSync(figureConfig.roleName);
            // Advances the count until it reaches ConstArenaWinCount, then resets it to 0. With a
            // limit of 3 and a start of 2, the cards get 3, 0 and 1.
            VictoryNum = VictoryNum < DataCenter.Instance.GetConfigData<ConstConfig>("ConstArenaWinCount").value ? VictoryNum + 1 : VictoryNum = 0;
            // Example: A=2, D=0.5, C=10, combat 1000, VictoryNum 1 and PeopleNum 5 give
            // 2*(500+10+5)=1030.
            float superValue = DataCenter.Instance.GetConfigData<ConstConfig>("ArenaBasicsA").value * (EnemyList[i].enemycombatEffectiveness * DataCenter.Instance.GetConfigData<ConstConfig>("ArenaBasicsD").value + VictoryNum * DataCenter.Instance.GetConfigData<ConstConfig>("ArenaBasicsC").value + PeopleNum);
            float bestValue = DataCenter.Instance.GetConfigData<ConstConfig>("ArenaBasicsA").value * DataCenter.Instance.GetConfigData<ConstConfig>("ArenaBasicsB").value;
            TranslationConfig configSbzl = DataCenter.Instance.GetConfigData<TranslationConfig>(78882);
            // Both values are truncated to int for display, so 1030.9 shows as 1030.
            configSbzl.SetText(p.Find("item/up/num1").GetComponent<Text>(), (int)bestValue, (int)superValue);
            // Every card shares EnemyClick, which tells cards apart by the name of the card's root
            // object.
            EventTriggerListener.Get(p.Find("item/bg").gameObject).onClick = EnemyClick;
        }

    }
    void EnemyClick(PointerEventData go)
    {
        int index = 0;
        // The pressed object is item/bg, so parent.parent is the card root, whose name is expected
        // to be "0", "1" or "2"; any other name leaves index at 0.
        switch (go.pointerPress.transform.parent.parent.name)
        {
            case "0":
                index = 0;
                enemyArena = EnemyList[0];
                break;
            case "1":
                index = 1;
                enemyArena = EnemyList[1];
                break;
            case "2":
                index = 2;
                enemyArena = EnemyList[2];
                break;
        }
        // Robot opponents carry only template ids, so a MonsterProfile is built from a
        // warship_info holding just warshipTid. Real players' ships are wrapped as WarShipProfile.
        if (EnemyList[index].isrobot)
        {
            // Clearing first keeps repeated clicks from stacking earlier opponents' ships into the
            // list.
            EnemyWarshipList.Clear();
            for (int i = 0; i < EnemyList[index].enemyrobots.Length; i++)
            {
                warship_info warshipInfo = new warship_info();
                warshipInfo.warshipTid = (int)EnemyList[index].enemyrobots[i];
                MonsterProfile _warship = new MonsterProfile(warshipInfo);
                EnemyWarshipList.Add(_warship);
            }
        }
        else
        {
            EnemyWarshipList.Clear();
            for (int i = 0; i < EnemyList[index].enemyships.Length; i++)
            {
                WarShipProfile _warship = new WarShipProfile(EnemyList[index].enemyships[i]);
                EnemyWarshipList.Add(_warship);
            }
        }
        // The robot flag is passed along so the controller can tell which kind of enemy list it
        // receives.
        controller.SendFight(curselfArena, enemyArena, CurHard, EnemyList[index].enemyid, SelfWarshipList, EnemyWarshipList, EnemyList[index].isrobot);
    }

    private void CloseBtn(PointerEventData go)
    {
        UIManager.Instance.Backward(true);
    }
    protected override void OnUnLoad()
    {
        base.OnUnLoad();
        // Unloads by the names collected in ShowEnemyInfo, then clears the list so a later load
        // starts fresh.
        for (int i = 0; i < _textureList.Count; i++)
        {
            Summoner.AssetManager.UnloadTexture(_textureList[i]);
        }
        _textureList.Clear();
    }
}
