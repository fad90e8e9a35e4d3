/*
 * Drives the battle HUD's reactions to battle events: HP bars and buff icons, units spawning and
 * leaving, skill use and damage numbers, button locks, the end-of-battle boss camera, and the
 * air-war panels. Event handlers named Recive… and similar take a GameEvent, cast its Param to the
 * expected type and pass it on to private helpers. Several dictionaries are shared between
 * handlers: bloodManageDic maps each unit to its ShipBlood HP bar, shipControllerDic maps instance
 * IDs to own ship cards, and _loadObjDict records every synchronously loaded object by asset name.
 * The air-war part is driven by AirState, and the chosen replay speed index is kept in PlayerPrefs
 * so it survives between battles.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.Guide;
using Game.UI;
using Manager;
using Summoner;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;



public partial class BattleUI : UIBase<BattleUI>
{
    /// <summary>
    /// Picks the boss HP bar by a one-based key: bossIndx 0 gives "blood01" and 1 gives "blood02".
    /// Damage is passed as an absolute value, so -350 and 350 both reach the bar as 350.
    /// </summary>
    public void SetBossBlood(IUnitController unit, float damage, int bossIndx)
    {
        this.uiNodeDic["blood0" + (bossIndx + 1)].GetComponent<UIHpbar>().SetValue(unit.CurrentHp, Mathf.Abs(damage));
    }

    /// <summary>
    /// Calls UpdateBuff on every ShipBlood in bloodManageDic. A Dictionary must not be added to or
    /// removed from while this enumerator runs, or MoveNext throws.
    /// </summary>
    private void UpdateBuff()
    {
        Dictionary<IUnitController, ShipBlood>.Enumerator enumerator = this.bloodManageDic.GetEnumerator();
        ShipBlood shipBlood = null;
        while (enumerator.MoveNext())
        {
            shipBlood = enumerator.Current.Value;
            shipBlood.UpdateBuff();
        }
    }

    /// <summary>
    /// Ignores permanent buffs entirely. Otherwise it adds the buff to the target's HP bar if one
    /// exists. For own ship cards whose buff Icon2 is not the literal text "null", it then shows a
    /// passive-skill banner on the card.
    /// </summary>
    public void SetBloodBuffIcon(BuffInfo buffInfo)
    {
        IUnitController target = buffInfo.target;
        IBuff buff = buffInfo.buff;
        if (!buff.IsPermanent)
        {
            ShipBlood shipBlood = null;
            if (this.bloodManageDic.TryGetValue(target, out shipBlood))
            {
                shipBlood.AddPlayBuff(buffInfo);
            }

            BattleShipCard battleShipCard;
            if (buff.Icon2 != "null" && target != null && this.shipControllerDic.TryGetValue(target.InstanceID, out battleShipCard))
            {
                string skillName = string.Empty;
                // A linear scan over every SkillConfig on each buff added; the first passive skill
                // whose buff data contains this buff's ID as text wins.
                List<IConfig> configList = DataCenter.Instance.GetConfigList<SkillConfig>();
                for (int i = 0; i < configList.Count; i++)
                {
                    SkillConfig skillConfig = (configList[i] as SkillConfig);
                    // Only skills with isActive false, that is passive skills, are considered.
                    // They must also have buff data, so a null buff field is skipped rather than
                    // searched.
                    if (!skillConfig.isActive && skillConfig.buff != null)
                    {
                        if (skillConfig.buff.Contains(buff.ID.ToString()))
                        {
                            skillName = skillConfig.Name;
                            break;
                        }
                    }
                }
                // An empty name means no passive skill matched, so the banner is left as it was.
                if (skillName != string.Empty)
                {
                    Transform tran = battleShipCard.passiveName.transform;
                    if (tran != null)
                    {
                        // Two translation entries format the same skill name: one into the banner
                        // text and one into its child text.
                        TranslationConfig translationChange = DataCenter.Instance.GetConfigData<TranslationConfig>(11014067);
                        translationChange.SetText(tran.Find("TextGroup (1)/Text (1)").GetComponent<Text>(), new object[]
                        {
                            skillName
                        });
                        TranslationConfig translationChange2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014068);
                        translationChange2.SetText(tran.Find("TextGroup (1)/Text (1)/Text").GetComponent<Text>(), new object[]
                        {
                            skillName
                        });
                        // Turning the banner off and then on again triggers OnDisable and
                        // OnEnable, so its effects replay even when it is already visible.
                        tran.gameObject.SetActive(false);
                        tran.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes only the first child of skillBuffIconGroup named after the buff's Icon. Permanent
    /// buffs are skipped here as well, matching SetBloodBuffIcon.
    /// </summary>
    public void RemoveBloodBuffIcon(BuffInfo buffInfo)
    {
        IUnitController target = buffInfo.target;
        IBuff buff = buffInfo.buff;
        if (!buff.IsPermanent)
        {
            ShipBlood shipBlood = null;
            if (this.bloodManageDic.TryGetValue(target, out shipBlood))
            {
                Transform transform = shipBlood.skillBuffIconGroup.Find(buff.Icon);
                if (transform != null)
                {
                    // The object is renamed before deletion, so a later Find for the same icon
                    // name no longer returns it even if the deletion itself is not immediate.
                    transform.gameObject.name = "buffIcon";
                    AssetManager.DeleteAsset(transform.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Forgets every unit-to-bar mapping, then destroys every child of BloodNode, walking from the
    /// last index down to 0.
    /// </summary>
    public void ClearShipBlood()
    {
        this.bloodManageDic.Clear();
        for (int i = this.uiNodeDic["BloodNode"].transform.childCount - 1; i >= 0; i--)
        {
            Transform child = this.uiNodeDic["BloodNode"].transform.GetChild(i);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// Only PVE levels whose level battleType is 7 or 8 show the slide-in message. The two cases
    /// differ only in the translation used for the title; the victory and requirement texts are the
    /// same.
    /// </summary>
    private void ShowMessageInfo()
    {
        if (this.battleType == EnumBattleType.PVE)
        {
            if (this.mLevelConfig.battleType == 7) {
                TranslationConfig translationChange = DataCenter.Instance.GetConfigData<TranslationConfig>(70235);
                translationChange.SetText(this.messageName);
                TranslationConfig translationChange2 = DataCenter.Instance.GetConfigData<TranslationConfig>(70237);
                translationChange2.SetText(this.messageVictory);
                TranslationConfig translationChange3 = DataCenter.Instance.GetConfigData<TranslationConfig>(70238);
                translationChange3.SetText(this.messageNeed);
            }else if(this.mLevelConfig.battleType == 8)
            {
                TranslationConfig translationChange = DataCenter.Instance.GetConfigData<TranslationConfig>(70236);
                translationChange.SetText(this.messageName);
                TranslationConfig translationChange2 = DataCenter.Instance.GetConfigData<TranslationConfig>(70237);
                translationChange2.SetText(this.messageVictory);
                TranslationConfig translationChange3 = DataCenter.Instance.GetConfigData<TranslationConfig>(70238);
                translationChange3.SetText(this.messageNeed);
            }

            if (this.mLevelConfig.battleType == 7 || this.mLevelConfig.battleType == 8) {
                // Slides the panel 1600 units left over 0.6 s after a 1.3 s delay; for example, a
                // localPosition x of 800 ends at -800. SetAutoKill(false) keeps the tween alive
                // after it completes, so it can be replayed or rewound. CloseMessage runs as a
                // coroutine registered through AddCoroutine.
                messageTweener = this.messageRes.DOLocalMove(this.messageRes.localPosition - new Vector3(1600.0f, 0f, 0f), 0.6f);
                messageTweener.SetDelay(1.3f);
                 messageRes_effect.SetActive(true);
                 messageTweener.SetEase(Ease.InOutQuad);
                this.messageRes.gameObject.SetActive(true);
                messageTweener.PlayForward();
                messageTweener.SetAutoKill(false);
                AddCoroutine(CoroutineManager.Instance.StartCoroutine(this.CloseMessage()));
            }
        }
    }
    /// <summary>
    /// Refreshes the HP bar for every hit. In first-person mode, if the ship being controlled has
    /// died and it is the victim of this hit, FirstPlayerShotMode(null) is called to leave that
    /// ship.
    /// </summary>
    public void ReciveAttackDamage(GameEvent mEvent)
    {
        AttackInfo info = (AttackInfo)mEvent.Param;

        RefreshShipBlood(info);
        if (firstPerson && controller.SelectedShip != null && controller.SelectedShip.CurrentHp <= 0 && info.victim != null && controller.SelectedShip.InstanceID == info.victim.InstanceID)
        {
            FirstPlayerShotMode(null);
        }

    }

    /// <summary>
    /// Param is either a List&lt;IUnitController&gt; for a wave or a single IUnitController. In PVP
    /// before the fight has started and while the UI is visible, a wave first gets HP bars for all
    /// of its units.
    /// </summary>
    public void ReciveAddEnemy (GameEvent mEvent){
        if (!isStartPvpBattle && battleType == EnumBattleType.PVP && IsVisible && mEvent.Param is List<IUnitController>)
        {
            List<IUnitController> list = (List<IUnitController>)mEvent.Param;
            for (int i = 0; i < list.Count; i++)
            {
                InitBloodUI(list[i]);
            }
        }
        // bossShipList only ever holds the units from the latest wave event.
        bossShipList.Clear();
        bool isHaveboss = false;
        if (mEvent.Param is List<IUnitController>)
        {
            List<IUnitController> list = (List<IUnitController>)mEvent.Param;
            // The pending enemy-marking list is reset only when markings are added by events;
            // otherwise earlier entries are kept.
            if (isAddMarkingByEvent) {
                secondShipMarkingList.Clear();
            }
            for (int i = 0; i < list.Count; i++)
            {
                Debug.Log("list:::"+list.Count);
                // isHaveboss stays true once any unit in the list is a boss.
                bool unitIsBoss;
                DoWithBornUI(list[i],out unitIsBoss);
                // Because of the OR, isHaveboss stays true once any unit in the list is a boss.
                isHaveboss |= unitIsBoss;
            }

            // Marking for a wave with no boss is loaded later through a coroutine, and only when
            // markings are added by events.
            if (!isHaveboss && IsSupportShipMarking() && isAddMarkingByEvent)
            {
                AddCoroutine(CoroutineManager.Instance.StartCoroutine(this.DelayLoadEnemyShipMarking()));
            }

            // A wave that contains a boss is hidden in full. The foreach casts each element to
            // ShipController, so every unit in such a wave must be a ShipController or the cast
            // throws InvalidCastException.
            if (isHaveboss && IsSupportShipMarking())
            {
                bossShipList.AddRange(list);
                foreach (ShipController ship in bossShipList)
                {
                    ship.UnitTransform.gameObject.SetActive(false);
                }
            }
        }
        else {
            // The single-unit path also opens the shout frame for that unit, which the list path
            // never does.
            IUnitController unit = mEvent.Param as IUnitController;
            Debug.Log("单个出生");
            DoWithBornUI(unit,out isHaveboss);

            OpenHanHuaFrame(unit);
        }
    }


    /// <summary>
    /// Each spawned unit gets, in this order, its tip position, its HP bar and its damage node. Own
    /// ships (team 0) then get a card, and enemy ships (team 1) are queued for markings when
    /// markings are supported. Bosses are registered with AddBoss. The out value reports whether
    /// this unit is a boss.
    /// </summary>
    private void DoWithBornUI(IUnitController unit, out bool ishaveboss)
    {
        SetWarShipTipPositionOrVisible(unit);
        InitBloodUI(unit);
        InitDamageNodeUI(unit);
        if (unit.TeamID == 0 && unit is ShipController)
        {
            SetSelfCard(unit);
        }
        else if (IsSupportShipMarking() && unit.TeamID == 1 && unit is ShipController)
        {
            secondShipMarkingList.Add(unit);
        }
        if (unit.IsBoss)
        {
            AddBoss(unit);
        }

        ishaveboss = unit.IsBoss;

    }

    /// <summary>
    /// Exactly three simulation battle types count as simulation battles; any other battle type
    /// returns false.
    /// </summary>
    private bool IsSimultionBattle()
    {
        switch (this.battleType)
        {
         
            case EnumBattleType.SIMULATIONDRAG:
            case EnumBattleType.SIMULATIONDEFEND:
            case EnumBattleType.SIMULATIONBOSS:
                return true;
        }
        return false;
    }

    /// <summary>
    /// Ship markings are used in PVE and in the three simulation battle types only.
    /// </summary>
    private bool IsSupportShipMarking() {
        return this.battleType == EnumBattleType.PVE || IsSimultionBattle();
    }


    /// <summary>
    /// Replays skip the formation-status update, so selecting a ship there changes nothing on the
    /// HUD.
    /// </summary>
    public void ReciveShipSelectEvent (GameEvent mEvent){
        IUnitController unit = (IUnitController)mEvent.Param;
        if(BattleType != EnumBattleType.PVP_Replay)
        {
            this.SetSelfFormationStatus(unit);
        }
    }

    public void ReciveBattleTimeEvent (GameEvent mEvent){
        // The int cast binds before the subtraction: a TimeLimit of 125.7 gives 125 - 5 = 120.
        int leftTime = (int)this.controller.TimeLimit - 5;
        NodeCondition nodeCondition = new NodeCondition();
        nodeCondition.UI = this.ComponentName;
        nodeCondition.LeftTime = leftTime;
        nodeCondition.LevelPointID = this.controller.GetCurrentLevelPoint();
        // The guide system receives the remaining time and level point, and can pause or resume
        // battle logic through this callback.
        nodeCondition.CheckGuideConditionCallBack = delegate(bool paus)
        {
            this.controller.PauseLogic = paus;
        };
        GameEvent giveEvent = default(GameEvent);
        giveEvent.Param = nodeCondition;
        giveEvent.DelayTime = 0.01f;
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.CheckGuideCondition, giveEvent);
        // Once leftTime goes negative (TimeLimit below 5), the displayed time is no longer
        // updated, but the guide check is still sent on every event.
        if (leftTime >= 0)
        {
            BattleUITools.Instance.SetBattleTime(leftTime);
        }
    }

    /// <summary>
    /// When a unit leaves, its zero-HP handling runs first, then its skill target effect is
    /// removed. After that the team/person switch is hidden, the air counts are refreshed and its
    /// marking is updated.
    /// </summary>
    public void ReciveRemoveShipEvent (GameEvent mEvent){
        IUnitController unit = (IUnitController)mEvent.Param;
        DoWithZeroBloodEvent(unit);
        RemoveSkillTempTargetEffect(unit);
        this.HideTeamOrPersonChage();
        ShowAirNum();
        this.UpdateShipMarking(unit);
    }

    /// <summary>
    /// The CD display is started on every event, but each skill is added to skillList only once.
    /// </summary>
    public void ReciveSkillCDEvent(GameEvent mEvent)
    {
        ISkill skill = (ISkill)mEvent.Param;
        PlaySkillCD(skill);
        if (!skillList.Contains(skill))
        {
            skillList.Add(skill);
        }
    }
    
    public void ReciveSkillUseEvent (GameEvent mEvent){
        ISkill skill = (ISkill)mEvent.Param;
        // Collision skills produce no UI at all, not even the target queue entries.
        if (skill is CollisionSkill)
        {
            return;
        }
        for (int i = 0; i < skill.TargetList.Count; i++)
        {
            skillTarget_Que.Enqueue(skill.TargetList[i]);
        }
        // The farthest target is worked out only for own-team skills that do not hit everything;
        // in every other case maxDistanceShip is cleared to null.
        if (skill.Controller.TeamID == 0 && skill.RangeType != EnumSkillRangeType.All)
        {
            BattleUITools.Instance.FindMaxDistance(skill.Controller, skill.TargetList, out this.maxDistanceShip);
        }
        else
        {
            this.maxDistanceShip = null;
        }
        AddSkillTargetEffect(skill);
        // isPlaying is set before PlayAnimation, so a second skill arriving while one is playing
        // only resets timeOffset. When spine animations are skipped, only first-person mode plays
        // its own animation.
        if (!isSkipSpineAni){
            timeOffset = 0;
            if (!isPlaying)
            {
                isPlaying = true;
                PlayAnimation(skill);
            }
        }
        else {
            if (firstPerson)
            {
                FirstAnimation(skill);
            }
        }
        if (skill.TargetList.Count > 0)
        {
            BattleUITools.Instance.SetSkillLockTargetEffect(skill.TargetList[0]);
        }
		// Camera movement is turned off for every skill that is not a collision skill.
		CameraController.Instance.IsAllowMove = false;
  }

    public void ReciveSkillDamageEvent (GameEvent mEvent){
        // A positive value uses the buff font. Zero, negative values and a null info all fall
        // through to the plain skill font, and the null info is still passed on.
        SkillInfo info = (SkillInfo)mEvent.Param;
        if (info != null && info.value > 0)
        {
            SkillBloodEffect(info,DamageFontType.SkillBuffFont);
        }
        else
        {
            SkillBloodEffect(info, DamageFontType.SkillFont);
        }
    }

    public void ReciveCancelSelected (GameEvent mEvent){
        // Cancels the selection only while the selected card is still registered in
        // shipControllerDic.
        if (this.currentSelectCard != null && this.shipControllerDic.ContainsKey(this.currentSelectCard.InstanceID))
        {
            this.SelectOrCancelShip(this.currentSelectCard, false);
        }
    }

    /// <summary>
    /// Maps fonts the same way as ReciveSkillDamageEvent: a positive value gets the buff font,
    /// everything else the plain skill font.
    /// </summary>
    public void ReciveBuffDamageEvent (GameEvent mEvent){
           SkillInfo info = (SkillInfo)mEvent.Param;
           if (info != null && info.value > 0)
           {
               SkillBloodEffect(info, DamageFontType.SkillBuffFont);
           }
           else
           {
                SkillBloodEffect(info, DamageFontType.SkillFont);
           }
    }

    public void AddBuffIcon(GameEvent mEvent)
    {
        BuffInfo buffInfo = (BuffInfo)mEvent.Param;
        SetBloodBuffIcon(buffInfo);
    }

    public void RemoveBuffIcon (GameEvent mEvent){
        BuffInfo buffInfo = (BuffInfo)mEvent.Param;
        RemoveBloodBuffIcon(buffInfo);
    }

    /// <summary>
    /// Hides the whole HUD and every unit returned by GetEnemyList(1, 1) that still has a
    /// transform; Unity's bool conversion skips destroyed transforms. The camera then follows the
    /// given unit.
    /// </summary>
    public void BattleEndFollowCamera (GameEvent mEvent){
        IUnitController unit = (IUnitController)mEvent.Param;
        this.SetVisible(false, 0);
        int i;
        for (i = 0; i < this.controller.GetEnemyList(1, 1).Count; i++)
        {
            if (this.controller.GetEnemyList(1, 1)[i].UnitTransform)
            {
                this.controller.GetEnemyList(1, 1)[i].UnitTransform.gameObject.SetActive(false);
            }
            
        }
        CameraController.Instance.FocusTarget = unit.UnitTransform;
        // Reuses an existing BossCameraObj directly under the unit, toggling it to restart it.
        // Otherwise it loads a new one and records it in _loadObjDict.
        Transform target = unit.UnitTransform.Find("BossCameraObj");
        Transform parentTransform = null;
        // Ships carry the camera object under their BloodNode, while any other unit uses
        // IsStartBuildNode.
        if (unit is ShipController)
        {
            parentTransform = unit.UnitTransform.Find("BloodNode");
        }
        else
        {
            parentTransform = unit.UnitTransform.Find("IsStartBuildNode");
        }
        if (target == null)
        {
            GameObject asset = AssetManager.LoadGameObjectSync("BossCameraObj");

            // _loadObjDict maps an asset name to the instances loaded for it; Contains keeps the
            // same instance from being listed twice.
            if (!_loadObjDict.ContainsKey("BossCameraObj"))
                _loadObjDict["BossCameraObj"] = new List<GameObject>();
            if (!_loadObjDict["BossCameraObj"].Contains(asset))
                _loadObjDict["BossCameraObj"].Add(asset);
            target = asset.transform;
        }
        else
        {
            target.gameObject.SetActive(false);
            target.gameObject.SetActive(true);
        }
        // Resetting position, scale and rotation after reparenting makes the object sit exactly on
        // the anchor node.
        target.SetParent(parentTransform);
        target.localPosition = Vector3.zero;
        target.localScale = Vector3.one;
        target.localEulerAngles = Vector3.zero;
        target.name = "BossCameraObj";
    }

    /// <summary>
    /// Only own-team units (TeamID 0) that have a card close the speed-up display.
    /// </summary>
    public void SpeedUpEvent (GameEvent mEvent){
        IUnitController unit = (IUnitController)mEvent.Param;
        if (unit.TeamID == 0)
        {
            BattleShipCard card = null;
            if (this.shipControllerDic.TryGetValue(unit.InstanceID, out card))
            {
                BattleUITools.Instance.CloseSpeedUp(card);
            }
        }
    }

    /// <summary>
    /// Param is true when buttons must be locked, so it is passed negated. This handler differs
    /// from CloseAllButtonEvent only in its last argument, which is true here.
    /// </summary>
    public void CloseAllButtonOnSkillEvent (GameEvent mEvent){
        bool isCannotClick = (bool)mEvent.Param;
        this.SetButtonIsClick(!isCannotClick, false, !isCannotClick, true);
    }

    public void CloseAllButtonEvent (GameEvent mEvent){
        bool isCannotClick = (bool)mEvent.Param;
        this.SetButtonIsClick(!isCannotClick, false, !isCannotClick,false);
    }

    /// <summary>
    /// Ignores Param and always passes the same fixed arguments.
    /// </summary>
    public void ClosePartButttonEvent (GameEvent mEvent){
        this.SetButtonIsClick(true, true, true,false);
    }

    /// <summary>
    /// Param goes straight into the second argument and, negated, into the third.
    /// </summary>
    public void CloseAutoAndRetreat (GameEvent mEvent){
        bool isCannotClick_back = (bool)mEvent.Param;
        this.SetButtonIsClick(true, isCannotClick_back, !isCannotClick_back,false);
    }

    /// <summary>
    /// Shows the AP gained from a kill, using the value carried by the ApChange.
    /// </summary>
    public void AddApEvent (GameEvent mEvent){
        ApChange apChange = mEvent.Param as ApChange;
        ShowKillAddAp(apChange.value);
    }

    /// <summary>
    /// bossIndex is one-based and counts only boss formations in MonsterList order. For example,
    /// with formations [normal, boss, boss], bossIndex 2 selects the third formation. The small
    /// model name of each monster in that formation is collected in order. Formations missing from
    /// config are skipped without being counted.
    /// </summary>
    private void LoadEnemyShip(Transform boss, Transform enemy, int bossIndex)
    {
        List<string> figureList = new List<string>();
        int bossCount = 0;
        int i;
        for (i = 0; i < this.mLevelConfig.MonsterList.Count; i++)
        {
            MonsterFormationConfig monsterFormationConfig = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(this.mLevelConfig.MonsterList[i]);
            if (monsterFormationConfig != null)
            {
                bool isBoss = monsterFormationConfig.isBoss == 1;
                if (isBoss)
                {
                    bossCount++;

                    if (bossIndex == bossCount)
                    {
                        for (int j = 0; j < monsterFormationConfig.MonsterList.Count; j++)
                        {
                            MonsterInfoConfig config = DataCenter.Instance.GetConfigData<MonsterInfoConfig>(monsterFormationConfig.MonsterList[j]);

                            int figureId = config.figureId;
                            ShipFigureConfig shipfigureconfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(figureId);
                            figureList.Add(shipfigureconfig.modelMin);
                        }
                    }
                }
            }
        }

        // Earlier preview models are cleared before the new ones are placed, so an empty
        // figureList leaves both anchors empty.
        BattleUITools.Instance.ClearBossBorthModel(boss, enemy);


        // Only boss child 0 is used, and it gets the last figure. For example, with 4 figures, the
        // boss slot shows figure 3.
        int length = figureList.Count;
        for (i = 0; i < boss.childCount; i++)
        {
            if (i == 0 && i < length)
            {
                Transform parent = boss.GetChild(i);
                GameObject item = AssetManager.LoadGameObjectSync(figureList[length - 1]);

                if (!_loadObjDict.ContainsKey(figureList[length - 1]))
                    _loadObjDict[figureList[length - 1]] = new List<GameObject>();
                if(!_loadObjDict[figureList[length - 1]].Contains(item))
                _loadObjDict[figureList[length - 1]].Add(item);

                item.transform.SetParent(parent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero ;
                item.transform.localEulerAngles = Vector3.zero;
            }
        }

        // Enemy slots get the figures before the last one, by index. With 4 figures and 2 enemy
        // slots, figures 0 and 1 are placed and figure 2 is not shown.
        for (i = 0; i < enemy.childCount; i++)
        {
            if (i < figureList.Count - 1)
            {
                GameObject item = AssetManager.LoadGameObjectSync(figureList[i]);

                if (!_loadObjDict.ContainsKey(figureList[i]))
                    _loadObjDict[figureList[i]] = new List<GameObject>();
                if(!_loadObjDict[figureList[i]].Contains(item))
                _loadObjDict[figureList[i]].Add(item);

                Transform parent = enemy.GetChild(i);
                item.transform.SetParent(parent);
                item.transform.localScale = Vector3.one;
                item.transform.localPosition = Vector3.zero;
                item.transform.localEulerAngles = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// The one-time ship-move tip is keyed per nickname in PlayerPrefs and shown only in PVE on
    /// level point 1010102. Battle logic stays paused until the tip's close callback runs, and the
    /// flag is written right away.
    /// </summary>
    private void PictureGuide()
    {
        int isfirst = PlayerPrefs.GetInt(("guide" + Singleton<UserManager>.Instance.NickName + "1010102"), 0);
        if (this.battleType == EnumBattleType.PVE && isfirst != 1 && Singleton<UserManager>.Instance.CurrentSelectPointId == 1010102)
        {
            BattleTool.Controller.PauseLogic = true;
            UIBase<GuideTipUI>.Instance.OpenUI(EnumTipPlane.ShipMove, delegate {
                BattleTool.Controller.PauseLogic = false;
            });
            PlayerPrefs.SetInt(("guide" + Singleton<UserManager>.Instance.NickName + "1010102"), 1);
        }
    }

    /// <summary>
    /// In PVE, when IsCanFreezeRetreatUI is set, this makes the same button call as
    /// ClosePartButttonEvent.
    /// </summary>
    private void GuideFreezeRetreatUI()
    {
        if (this.battleType == EnumBattleType.PVE &&this.IsCanFreezeRetreatUI)
        {
            this.SetButtonIsClick(true, true, true,false);
        }
    }

    /// <summary>
    /// None and ArenaAia do nothing. Battle and RaidAir just refresh the plane counts. BattleAir
    /// starts the intro coroutine directly on CoroutineManager, without AddCoroutine.
    /// </summary>
    public void ShowAirBattleUI(GameEvent e){
        if (this.AirState == BattleAirState.None){
        }else if (this.AirState == BattleAirState.Battle){
            ShowAirNum();
        }else if (this.AirState == BattleAirState.BattleAir){
            CoroutineManager.Instance.StartCoroutine(PlayBattleAir());
        }else if(this.AirState == BattleAirState.ArenaAia){
        }else if(this.AirState == BattleAirState.RaidAir){
            ShowAirNum();
        }
    }

    /// <summary>
    /// Plays the air-superiority banner, waits 0.5 s of scaled time, and then shows the counts and
    /// panels. Setting AirState to Battle means later events only refresh the counts.
    /// </summary>
    private System.Collections.IEnumerator PlayBattleAir(){
        ShowKongxi();
        yield return new WaitForSeconds(0.5f);
        ShowAirNum();
        ShowAirWar();
        this.AirState = BattleAirState.Battle;
    }

    /// <summary>
    /// Same as PlayBattleAir but without the air-superiority banner.
    /// </summary>
    private System.Collections.IEnumerator PlayArenaAir(){
        yield return new WaitForSeconds(0.5f);
        ShowAirNum();
        ShowAirWar();
        this.AirState = BattleAirState.Battle;
    }

    /// <summary>
    /// 显示制空动画
    /// </summary>
    private void ShowKongxi()
    {
        // Types 1 and 3 show the own-side banner, and types 2 and 4 show the enemy banner. Any
        // other value leaves both banners as they were.
        switch (Singleton<BattleAirWarManager>.Instance.CheckAirWarType())
        {
            case 1:
            case 3:
                this.GetUIObject("kongzhan/my").SetActive(true);
                this.GetUIObject("kongzhan/enemy").SetActive(false);
                break;
            case 2:
            case 4:
                this.GetUIObject("kongzhan/my").SetActive(false);
                this.GetUIObject("kongzhan/enemy").SetActive(true);
                break;
        }
    }

    /// <summary>
    /// 战斗中的空袭UI
    /// </summary>
    private void ShowAirWar()
    {
        // teamSeaLists[0] is treated as the own side and teamSeaLists[1] as the enemy side; each
        // plane panel is shown only while that side has a carrier.
        if (this.controller.isHaveCarrierShip(controller.teamSeaLists[0]))
        {
            if (!this.my_airplane_num_object.activeSelf)
            {
                this.my_airplane_num_object.SetActive(true);
            }
        }
        else
        {
            this.my_airplane_num_object.SetActive(false);
        }

        if (this.controller.isHaveCarrierShip(controller.teamSeaLists[1]))
        {
            if (!this.enemy_airplane_num_object.activeSelf)
            {
                this.enemy_airplane_num_object.SetActive(true);
            }
        }
        else
        {
            this.enemy_airplane_num_object.SetActive(false);
        }
    }

    /// <summary>
    /// 显示战斗中的空袭士兵数量
    /// </summary>
    private void ShowAirNum()
    {
        // One translation entry formats all eight numbers. The total adds every weapon-type entry,
        // so types beyond the three shown rows also count: Fighter 4, Bomber 2, TorpedoPlane 3
        // gives 9. A type that is missing reads as 0.
        TranslationConfig translationChange = DataCenter.Instance.GetConfigData<TranslationConfig>(11014069);
        if (this.controller.isHaveCarrierShip(controller.teamSeaLists[0]))
        {
            int selfNum = 0;
            foreach (KeyValuePair<EnumWeaponType, int> kv in this.controller.SelfPlaneNumber)
            {
                selfNum += kv.Value;
            }
            translationChange.SetText(this.my_airplane_num_object.transform.Find("score/bg/num").GetComponent<Text>(), new object[]
            {
                selfNum
            });
            int singlenum = 0;
            this.controller.SelfPlaneNumber.TryGetValue(EnumWeaponType.Fighter, out singlenum);
            translationChange.SetText(this.my_airplane_num_object.transform.Find("score/item1/num").GetComponent<Text>(), new object[]
            {
                singlenum
            });
            int doubleNum = 0;
            this.controller.SelfPlaneNumber.TryGetValue(EnumWeaponType.Bomber, out doubleNum);
            translationChange.SetText(this.my_airplane_num_object.transform.Find("score/item2/num").GetComponent<Text>(), new object[]
            {
                doubleNum
            });
            int trangNum = 0;
            this.controller.SelfPlaneNumber.TryGetValue(EnumWeaponType.TorpedoPlane, out trangNum);
            translationChange.SetText(this.my_airplane_num_object.transform.Find("score/item3/num").GetComponent<Text>(), new object[]
            {
                trangNum
            });
            this.my_airplane_num_object.SetActive(true);
        }
        else
        {
            this.my_airplane_num_object.SetActive(false);
        }
        // The enemy panel repeats the same steps using EnemyPlaneNumber.
        if (this.controller.isHaveCarrierShip(controller.teamSeaLists[1]))
        {
            int enemyNum = 0;
            foreach (KeyValuePair<EnumWeaponType, int> kv in this.controller.EnemyPlaneNumber)
            {
                enemyNum += kv.Value;
            }
            translationChange.SetText(this.enemy_airplane_num_object.transform.Find("score/bg/num").GetComponent<Text>(), new object[]
            {
                enemyNum
            });
            int singlenum = 0;
            this.controller.EnemyPlaneNumber.TryGetValue(EnumWeaponType.Fighter, out singlenum);
            translationChange.SetText(this.enemy_airplane_num_object.transform.Find("score/item1/num").GetComponent<Text>(), new object[]
            {
                singlenum
            });
            int doubleNum = 0;
            this.controller.EnemyPlaneNumber.TryGetValue(EnumWeaponType.Bomber, out doubleNum);
            translationChange.SetText(this.enemy_airplane_num_object.transform.Find("score/item2/num").GetComponent<Text>(), new object[]
            {
                doubleNum
            });
            int trangNum = 0;
            this.controller.EnemyPlaneNumber.TryGetValue(EnumWeaponType.TorpedoPlane, out trangNum);
            translationChange.SetText(this.enemy_airplane_num_object.transform.Find("score/item3/num").GetComponent<Text>(), new object[]
            {
                trangNum
            });
            this.enemy_airplane_num_object.SetActive(true);
        }
        else
        {
            this.enemy_airplane_num_object.SetActive(false);
        }
    }

    

    /// <summary>
    /// 隐藏空袭面板
    /// </summary>
    private void HideAirWar()
    {
        // Hides both plane panels at once, whatever their current state.
        this.my_airplane_num_object.SetActive(false);
        this.enemy_airplane_num_object.SetActive(false);
    }

    /// <summary>
    /// 点击我方空袭士兵数量时的动作
    /// </summary>

    private void HideAirNumClick(PointerEventData data)
    {
        // isDown true means the detail rows are showing. A click hides the three rows, swaps the
        // arrow from img to img1, and flips the flag, so each click toggles.
        if (this.isDown)
        {
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item1").SetActive(false);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item2").SetActive(false);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item3").SetActive(false);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/bg/angle/img").SetActive(false);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/bg/angle/img1").SetActive(true);
            this.isDown = false;
        }
        else
        {
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item1").SetActive(true);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item2").SetActive(true);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/item3").SetActive(true);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/bg/angle/img").SetActive(true);
            this.GetUIObject(this.my_airplane_num_object.transform, "score/bg/angle/img1").SetActive(false);
            this.isDown = true;
        }
    }

    /// <summary>
    /// 点击敌方空袭士兵数量时的动作
    /// </summary>
    private void HideAirNumClickEnemy(PointerEventData data)
    {
        // Same toggle for the enemy panel, tracked separately by isEnemyDown.
        if (this.isEnemyDown)
        {
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item1").SetActive(false);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item2").SetActive(false);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item3").SetActive(false);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/bg/angle/img").SetActive(false);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/bg/angle/img1").SetActive(true);
            this.isEnemyDown = false;
        }
        else
        {
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item1").SetActive(true);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item2").SetActive(true);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/item3").SetActive(true);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/bg/angle/img").SetActive(true);
            this.GetUIObject(this.enemy_airplane_num_object.transform, "score/bg/angle/img1").SetActive(false);
            this.isEnemyDown = true;
        }
    }

    public void ShowTransitParticle()
    {
        // Shows the shuaping_hangkong particle object; nothing in this method hides it again.
        this.GetUIObject("shuaping_hangkong").gameObject.SetActive(true);
    }

    public void ShowBattleAirSpeed()
    {
        // If config entry 65 is missing, the previous airwar_speeds list is kept. The saved index
        // is read with a default of 0, and SetAirwarSpeed then applies it.
        MiscellaneousConfig speedsConfig = DataCenter.Instance.GetConfigData<MiscellaneousConfig>(65);

        if (speedsConfig != null)
        {
            airwar_speeds = speedsConfig.Condition2FloatList;
        }

        if (airwar_speed_obj != null)
        {
            airwar_speed_obj.SetActive(true);
        }

        airwar_index = PlayerPrefs.GetInt(airwar_speed_index_key);
        SetAirwarSpeed();
    }

    /// <summary>
    /// Hides the speed button and puts time scale back to 1. The saved index is kept, so the next
    /// ShowBattleAirSpeed restores the player's choice.
    /// </summary>
    public void CloseBattleAirSpeed()
    {
        if (airwar_speed_obj != null)
        {
            airwar_speed_obj.SetActive(false);
        }
        ResetAirwarSpeed();
    }

    /// <summary>
    /// Cycles through the speed list: with speeds [1, 2, 3], index 2 moves to 3, wraps to 0, and
    /// applies speed 1.
    /// </summary>
    private void ChangeAirwarSpeed(PointerEventData data)
    {
        airwar_index++;
        SetAirwarSpeed();
    }

    private void ResetAirwarSpeed()
    {
        TimeManager.Instance.SetTimeScale(1);
    }

    private void SetAirwarSpeed()
    {
        // Any out-of-range index, including a stale saved one, wraps to 0. airwar_speeds must hold
        // at least one value, because index 0 is read even when the list is empty.
        if (airwar_index >= airwar_speeds.Count)
        {
            airwar_index = 0;
        }
        float realSpeed = airwar_speeds[airwar_index];

        // The index is saved on every change, so the last chosen speed carries over to the next
        // battle.
        PlayerPrefs.SetInt(airwar_speed_index_key,airwar_index);
        if (airwar_speed_text != null)
        {
            TranslationConfig translationChange = DataCenter.Instance.GetConfigData<TranslationConfig>(13062006);
            translationChange.SetText(airwar_speed_text, new object[]
            {
                realSpeed});
        }
        TimeManager.Instance.SetTimeScale(realSpeed);
    }
    private void ShowAirwarTotalHurt(){
        // The total is shown only when positive, but the hide coroutine is scheduled every time.
        int total = this.controller.AirWarEnemyHurt;
       if(total > 0){
        if (totle_hurt_text != null)
        {
            totle_hurt_text.text = total.ToString();
        }
        if (totle_hurt_object != null)
        {
            totle_hurt_object.SetActive(true);
        }
        if (totle_hurt_animation != null)
        {
            totle_hurt_animation.Play();
        }
       }
        CoroutineManager.Instance.StartCoroutine(DeleteTotalHurt());
    }

    private System.Collections.IEnumerator DeleteTotalHurt()
    {
        // WaitForSeconds counts scaled time, so a time scale above 1 shortens the real wait.
        yield return new WaitForSeconds(2);
        if (totle_hurt_object != null)
        {
            totle_hurt_object.SetActive(false);
        }
    }
}
