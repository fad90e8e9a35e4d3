/*
 * Runs the battle screen's opening sequence and its per-frame refresh, and fills the player's ship
 * cards. RegisterEvent ties battle events to handlers on this panel. TiggerOpenDialog either
 * passes enemies to the dialogue UI or calls OrderPlayAnimation2, which shows the top bar at 1.2
 * s, the card area at 2.1 s and air-war info at 2.4 s. Skill targeting moves marker effects
 * through tempSkillTargetEffects and the skillTarget_Que queue, and DelayPlayAni then runs the
 * skill and clears the markers. OnUpdate refreshes tips, skill progress, AP, health bars, buffs
 * and simulation info every frame, while cards are taken from cardGroupList in order and keyed by
 * instance id in shipControllerDic.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Game.Config;
using Game.Battle;
using Game.UI;
using Game.Event;
using DG.Tweening;
using Spine;
using Spine.Unity;
using Manager;
using Summoner;
using Animation = UnityEngine.Animation;


public partial class BattleUI : UIBase<BattleUI>
{

    /// <summary>
    /// Binds each EnumEventType to the handler on this panel that reacts to it; every handler
    /// receives a GameEvent and reads its Param itself.
    /// </summary>
    public void RegisterEvent()
    {
        EventCenter.Instance.RegisterListener(EnumEventType.AttackInfo, ReciveAttackDamage);
        EventCenter.Instance.RegisterListener(EnumEventType.ShipBorn, ReciveAddEnemy);
        EventCenter.Instance.RegisterListener(EnumEventType.ShipSelect, ReciveShipSelectEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.BattleTime, ReciveBattleTimeEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.ShipRemove, ReciveRemoveShipEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.SkillCD, ReciveSkillCDEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.SkillUse, ReciveSkillUseEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.SkillInfo, ReciveSkillDamageEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.CancelSelect, ReciveCancelSelected);
        EventCenter.Instance.RegisterListener(EnumEventType.ConstantDamage, ReciveBuffDamageEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.BuffAdd, AddBuffIcon);
        EventCenter.Instance.RegisterListener(EnumEventType.BuffRemove, RemoveBuffIcon);
        EventCenter.Instance.RegisterListener(EnumEventType.BattleEndFollowCamera, BattleEndFollowCamera);
        EventCenter.Instance.RegisterListener(EnumEventType.FireStart, SpeedUpEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.FreezeAllBattleUI, CloseAllButtonEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.FreezeAllBattleUIOnSkill, CloseAllButtonOnSkillEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.FreezeRetreatUI, ClosePartButttonEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.BattleDialogAni, ReceivePlayAnimation);
        EventCenter.Instance.RegisterListener(EnumEventType.FreezeAutoAndRetreat, CloseAutoAndRetreat);
        EventCenter.Instance.RegisterListener(EnumEventType.ApChange, AddApEvent);
        EventCenter.Instance.RegisterListener(EnumEventType.OnSkillHasTempTarget, OnSkillHasTempTarget);
        EventCenter.Instance.RegisterListener(EnumEventType.RefreshPlanesNumber, ShowAirBattleUI);
        EventCenter.Instance.RegisterListener(EnumEventType.SimulationScore, OnSimuScoreChange);
    }
    /// <summary>
    /// Runs only until isPlay is set, so the opening is decided once. A dialogue suppresses the
    /// opening animations (isOpen false), and they then start only through ReceivePlayAnimation
    /// when the BattleDialogAni event arrives.
    /// </summary>
    public void TiggerOpenDialog(bool includeEnemy)
    {
        if (isPlay)
        {
            return;
        }
        List<IUnitController> enemyList;
        bool isOpen = true;
        bool isBoss = false;
        // With no enemy yet (a replay opens before its record's ships are spawned) there is no boss
        // dialogue, and the opening animations play.
        if (IsDragShipBattle == false && controller.GetEnemyList(1, 1).Count > 0)
        {
            enemyList = controller.GetEnemyList(1, 1);

            // The first enemy counts as the boss when its InstanceID equals that of the first
            // profile in GetWarShipBattleList; a null list makes it count as the boss
            // unconditionally.
            List<WarShipProfile> bossProfile = BattleTool.Controller.GetWarShipBattleList();
            if (bossProfile != null)
                isBoss = enemyList[0].InstanceID == bossProfile[0].InstanceId;
            else
                isBoss = true;
            // The dialogue config is looked up by the enemy's ConfigID; without a config entry the
            // boss gets no dialogue and the opening animations still play.
            BattleDialogueConfig cof1 = DataCenter.Instance.GetConfigData<BattleDialogueConfig>(enemyList[0].ConfigID);
            if (cof1 != null && enemyList.Count > 0 && enemyList[0].CurrentHp > 0)
            {
                if (isBoss)
                {
                    isOpen = false;
                    BattleDialogueUI.Instance.ReciveDialogue(enemyList[0], BattleDialogueUI.DialogueState.None);
                }
            }
        }

        // With includeEnemy, every enemy in GetEnemyList(0, 1) that has a dialogue config also
        // queues a dialogue and blocks the direct opening animation.
        if (includeEnemy)
        {
            enemyList = controller.GetEnemyList(0, 1);
            for (int i = 0; i < enemyList.Count; i++)
            {
                BattleDialogueConfig cof2 = DataCenter.Instance.GetConfigData<BattleDialogueConfig>(enemyList[i].ConfigID);
                if (cof2 != null && enemyList[0].CurrentHp > 0)
                {
                    isOpen = false;
                    BattleDialogueUI.Instance.ReciveDialogue(enemyList[i], BattleDialogueUI.DialogueState.None);
                }
            }
        }
        if (isOpen)
            OrderPlayAnimation2();

        // Set even when a dialogue was started instead of the animations, so a second call neither
        // shows the dialogue again nor starts the animations.
        isPlay = true;


    }

    /// <summary>
    /// Shows the air-war damage total first, then runs the opening without the extra enemy dialogue
    /// pass.
    /// </summary>
    public void TiggerOpenDialog()
    {
        ShowAirwarTotalHurt();
        TiggerOpenDialog(false);

    }

    /// <summary>
    /// OnlyTimes latches after the first event, so repeated dialogue-animation events start the
    /// opening animations only once.
    /// </summary>
    private void ReceivePlayAnimation(GameEvent mEvent)
    {
        if (OnlyTimes == false)
        {
            OnlyTimes = true;
            OrderPlayAnimation2();
        }

    }

    /// <summary>
    /// All three coroutines are registered through AddCoroutine so the panel keeps track of them.
    /// The air-info step is skipped when CheckAirWar returns true.
    /// </summary>
    private void OrderPlayAnimation2()
    {
        AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayPlayUp()));
        AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayPlayDown()));
        if (BattleAirWarManager.Instance.CheckAirWar() == false)
        {
            AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayPlayerAir()));
        }
    }

    /// <summary>
    /// Shows the marking panel instead of bgbiantiao and plays its Animation. The completion
    /// callback is assigned rather than added, so it replaces any earlier callback, and it starts
    /// the staggered loading of enemy markings.
    /// </summary>
    void SetMarkingAndBiantiao()
    {
        if (IsSupportShipMarking())
        {
            bgbiantiao.gameObject.SetActive(false);
            if (markingGrid.transform.parent.gameObject.activeInHierarchy == false)
            {
                markingGrid.transform.parent.gameObject.SetActive(true);
            }
            markingGrid.transform.parent.GetComponent<Animation>().Play();
            markingGrid.transform.parent.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = (GameObject go) => {
                AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayLoadEnemyShipMarking()));
                isAddMarkingByEvent = true;
            };
        }
    }

    /// <summary>
    /// Skipped in drag battles. Any card whose ship id is no longer in teamSeaLists[0] gets both
    /// dead overlays switched on.
    /// </summary>
    private void UpdateRedDead()
    {
        if (controller.IsDragShipBattle == false)
        {
            foreach (KeyValuePair<ulong, BattleShipCard> cards in shipControllerDic)
            {
                if (isNotDead(cards.Key) == false)
                {
                    cards.Value.Dead_item.gameObject.SetActive(true);
                    cards.Value.red_dead.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when the id appears in the first team list, found by a linear scan; an
    /// empty list makes every ship count as dead.
    /// </summary>
    private bool isNotDead(ulong id)
    {
        for (int i = 0; i < controller.teamSeaLists[0].Count; i++)
        {
            if (controller.teamSeaLists[0][i].InstanceID == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds one marking every 0.2 s. For example, with five entries the last one appears at 0.8 s
    /// and the flag is set at 1.0 s.
    /// </summary>
    private IEnumerator DelayLoadEnemyShipMarking()
    {
        isAddMarkingByEvent = false;
        for (int i = 0; i < secondShipMarkingList.Count; i++)
        {
            InitEnemyShipMarking(secondShipMarkingList[i]);
            yield return StaticCoroutine.WaitForSecond(0.2f);
        }
        isAddMarkingByEvent = true;
    }

    /// <summary>
    /// Keeps at most 15 markings visible: indices 0 to 14 are shown and the rest are hidden.
    /// </summary>
    void RefshEnemyTitle()
    {
        for (int i = 0; i < enemyShipMarkingList.Count; i++)
        {
            if (i > 14)
            {
                enemyShipMarkingList[i].SetActive(false);
            }
            else
            {
                enemyShipMarkingList[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// First opening step, 1.2 s after OrderPlayAnimation2.
    /// </summary>
    IEnumerator DelayPlayUp()
    {
        yield return StaticCoroutine.WaitForSecond(1.2f);
        DelayPlayUp1();
    }

    void DelayPlayUp1()
    {
        // A PVP replay shows only the replay back button and hides the top-right bar and the auto
        // button.
        if (BattleType == EnumBattleType.PVP_Replay)
        {
            backReplay.gameObject.SetActive(true);
            combat_rightup.gameObject.SetActive(false);
            automateAni.gameObject.SetActive(false);
            backReplay.Play();
        }
        else
        {
            SetMarkingAndBiantiao();

            if (combat_rightup != null)
            {
                // Before guide node 114, unless the guide is skipped, the top-right bar and the
                // auto button stay hidden; the bar's animation still plays afterwards.
                if (Singleton<UserManager>.Instance.GuideNode <= 113 && Setting.SkipGuide == false)
                {
                    combat_rightup.gameObject.SetActive(false);
                    automateAni.gameObject.SetActive(false);
                }
                else
                {
                    combat_rightup.gameObject.SetActive(true);
                    // Drag battles show the top-right bar but never the auto button.
                    if (IsDragShipBattle == false)
                    {
                        automateAni.gameObject.SetActive(true);
                        automateAni.Play();
                    }
                }
                // Outside replays the retreat button and the replay back button always start
                // hidden.
                retreatAni.gameObject.SetActive(false);
                backReplay.gameObject.SetActive(false);
                combat_rightup.Play();
            }
        }

    }

    /// <summary>
    /// Waits 1.5 s, then shows the picture guide.
    /// </summary>
    IEnumerator DelayPlayCenter()
    {
        yield return StaticCoroutine.WaitForSecond(1.5f);
        PictureGuide();
    }

    IEnumerator DelayPlayDown()
    {
        // Second opening step, 2.1 s after start, which is 0.9 s after the top bar.
        yield return StaticCoroutine.WaitForSecond(2.1f);

        UpdateRedDead();

        // All three nodes must exist; this check is also what keeps the later view.gameObject
        // access from hitting a null view.
        if (jixie != null && CardGroup != null && view != null)
        {
            jixie.gameObject.SetActive(true);
            CardGroup.gameObject.SetActive(true);

            if (IsDragShipBattle == false)
            {
                //2 是新手教程手动移动摄像机，因为要先隐藏摄像机左右按钮
                if (Singleton<UserManager>.Instance.GuideNode != 2)
                {
                    view.gameObject.SetActive(true);
                }

            }
            // DORestart(true) replays each tween from its start, including any start delay.
            jixie.DORestart(true);
            CardGroup.DORestart(true);

            // The view tween is restarted only when view is visible, since guide node 2 and drag
            // battles keep it hidden.
            if (view.gameObject.activeSelf == true)
            {
                view.DORestart(true);
            }
            ShowMessageInfo();

            DoSkillDotsTweeen(true);
        }

        // _isCardShown is set after the wait even when the card nodes were missing.
        if (_isCardShown == false)
            _isCardShown = true;
    }

    /// <summary>
    /// Last opening step, 2.4 s after start; it is only scheduled when no air war is running.
    /// </summary>
    IEnumerator DelayPlayerAir()
    {
        yield return StaticCoroutine.WaitForSecond(2.4f);
        ShowAirNum();
        ShowAirWar();
    }




    /// <summary>
    /// After the delay, deletes the instance first and then unloads its asset path.
    /// </summary>
    IEnumerator DelayUnloadObj(GameObject obj, float delay, string path, EnumAssetType mType = EnumAssetType.Default)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        AssetManager.DeleteAsset(obj);
        AssetManager.Unload(path, false);
    }

    IEnumerator CloseMessage()
    {
        // Reads the display time from ConstBFTipsTime on every call, then hides the message by
        // playing its tween backwards.
        float time = DataCenter.Instance.GetConfigData<ConstConfig>("ConstBFTipsTime").value;
        yield return StaticCoroutine.WaitForSecond(time);
        if (messageTweener != null)
            messageTweener.PlayBackwards();
    }

    /// <summary>
    /// Sends the guide both the whole list from GetEnemyList(1, 1) and its first unit; nothing is
    /// sent if that list is empty.
    /// </summary>
    IEnumerator DelaySendGuideEvent(float time)
    {
        yield return StaticCoroutine.WaitForSecond(time);
        if (controller.GetEnemyList(1, 1).Count > 0)
        {
            EventCenter.Instance.SendEvent(EnumEventType.GuideCacheShip, controller.GetEnemyList(1, 1));
            EventCenter.Instance.SendEvent(EnumEventType.GuideMoveShip, controller.GetEnemyList(1, 1)[0]);
        }
    }

    //删掉一个unit身上的特效
    public void RemoveSkillTempTargetEffect(IUnitController unit)
    {
        // TryGetValue leaves go null for a unit without a marker, so such a call does nothing.
        GameObject go = null;
        tempSkillTargetEffects.TryGetValue(unit, out go);
        if (go != null)
        {
            tempSkillTargetEffects.Remove(unit);
            AssetManager.DeleteAsset(go);
        }
    }

    /// <summary>
    /// Only a SimulationDragController has a score; for example, current 3 and max 10 are written
    /// as "3/10" through translation 13062001.
    /// </summary>
    public void OnSimuScoreChange(GameEvent e)
    {
        if (controller is SimulationDragController)
        {
            var tmp = (controller as SimulationDragController).GetScoreInfo();
            var cof = DataCenter.Instance.GetConfigData<TranslationConfig>(13062001);
            cof.SetText(simulationInfo_Text3, tmp.current + "/" + tmp.max);
        }
    }


    /// <summary>
    /// Diffs the marker set against the new targets. Existing markers are moved to
    /// tempSkillTargetEffects0, each new target reuses its old marker or gets a new one, and
    /// leftovers are deleted. For example, old {A, B} and new {B, C} keep B, create C and delete A;
    /// a null Param removes every marker.
    /// </summary>
    public void OnSkillHasTempTarget(GameEvent e)
    {
        List<IUnitController> tempTargets = e.Param as List<IUnitController>;
        foreach (KeyValuePair<IUnitController, GameObject> kv in this.tempSkillTargetEffects)
        {
            this.tempSkillTargetEffects0[kv.Key] = kv.Value;
        }
        tempSkillTargetEffects.Clear();

        if (tempTargets != null)
        {


            //添加特效
            foreach (IUnitController temp in tempTargets)
            {
                if (tempSkillTargetEffects0.ContainsKey(temp))
                {
                    tempSkillTargetEffects[temp] = tempSkillTargetEffects0[temp];
                    tempSkillTargetEffects0.Remove(temp);
                    continue;
                }

                ShipBlood targetBlood = null;
                // Units without an entry in bloodManageDic get no marker.
                if (bloodManageDic.TryGetValue(temp, out targetBlood))
                {
                    GameObject go = AssetManager.LoadGameObjectPooledSync("fx_ui_target_01", false);
                    go.transform.localPosition = new Vector3(0, 0, 0);
                    go.transform.SetParent(uiNodeDic["FxTargetNode"].transform);
                    Follow3DObject fo = go.transform.GetComponent<Follow3DObject>();
                    if (fo == null)
                    {
                        fo = go.AddComponent<Follow3DObject>();
                    }
                    // The marker tracks the unit's transform from the FxTargetNode layer.
                    fo.SetTarget(temp.UnitTransform, false, true);
                    go.transform.localScale = Vector3.one;
                    go.name = "fx_ui_target_01";
                    tempSkillTargetEffects[temp] = go;
                    go.SetActive(true);
                }

            }
        }

        //卸载
        foreach (GameObject go in tempSkillTargetEffects0.Values)
        {
            AssetManager.DeleteAsset(go);
        }
        tempSkillTargetEffects0.Clear();
    }

    // 添加特效
    IEnumerator DelayAddEffect(float delay, ISkill skill)
    {
        yield return StaticCoroutine.WaitForSecond(delay);
        //出队
        IUnitController temp = null;
        if (skillTarget_Que.Count > 0)
        {
            temp = skillTarget_Que.Dequeue();
        }
        // An empty queue skips straight to DelayPlayAni, so a skill with no targets still runs
        // after 0.65 s.
        if (temp != null)
        {
            ShipBlood targetBlood = null;
            bool mTemp1 = bloodManageDic.TryGetValue(temp, out targetBlood);
            // These markers are not stored in tempSkillTargetEffects; DelayPlayAni later removes
            // them by name.
            if (mTemp1 && skill.IsLock())
            {
                GameObject go = AssetManager.LoadGameObjectPooledSync("fx_ui_target_01", true);
                go.transform.SetParent(uiNodeDic["FxTargetNode"].transform);
                Follow3DObject fo = go.transform.GetComponent<Follow3DObject>();
                if (fo == null)
                {
                    fo = go.AddComponent<Follow3DObject>();
                }
                fo.SetTarget(temp.UnitTransform, false, true);
                go.transform.localScale = Vector3.one;
                go.name = "fx_ui_target_01";
            }

            //不为0就继续
            if (skillTarget_Que.Count > 0)
            {
                AddSkillTargetEffect(skill);
            }
            else
            {
                AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayPlayAni(0.5f, skill)));
            }
        }
        else//就开始动画
        {
            AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayPlayAni(0.5f, skill)));
        }

    }

    /// <summary>
    /// Waits the delay, runs the skill through SkillManager and then announces SkillClose, so
    /// listeners see the close only after the skill has started.
    /// </summary>
    IEnumerator DelayPlayAni(float delay, ISkill skill)
    {
        yield return StaticCoroutine.WaitForSecond(delay);


        SkillManager.Instance.DoSkill(skill);
        EventCenter.Instance.SendEvent(EnumEventType.SkillClose, skill);
        // Loops backwards because children are deleted while iterating; the back-line animation
        // then runs once, however many markers there were.
        for (int i = uiNodeDic["FxTargetNode"].transform.childCount - 1; i >= 0; i--)
        {
            // The match is by name, so any child of FxTargetNode called fx_ui_target_01 is
            // deleted, whichever method placed it.
            Transform t = uiNodeDic["FxTargetNode"].transform.GetChild(i);
            if (t != null && t.name == "fx_ui_target_01")
            {
                AssetManager.DeleteAsset(t.gameObject);
            }
        }
        BattleUITools.Instance.BackLineAnimation();
        //技能播放完成后可以继续移动摄像机
        CameraController.Instance.IsAllowMove = true;
    }

    /// <summary>
    /// Entry point of the marker chain in DelayAddEffect; skillTarget_Que must be filled before
    /// this call.
    /// </summary>
    public void AddSkillTargetEffect(ISkill skill)
    {
        AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayAddEffect(0.15f, skill)));
    }

    /// <summary>
    /// Only unloads the skill spine.
    /// </summary>
    public void PlaySkill()
    {
        UnloadSpine();
    }

    /// <summary>
    /// Caches the figure config and profile of the skill's owner for the animation;
    /// skillShipProfile becomes null when the owner is not a WarShipProfile.
    /// </summary>
    private void PlayAnimation(ISkill skill)
    {
        EventCenter.Instance.SendEvent(EnumEventType.SkillClose, skill);

        spineFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(skill.Controller.FigureID);
        skillShipProfile = skill.Controller as WarShipProfile;
        BattleUITools.Instance.PlayUseSkillAnimation(skill, skillSkeletonRenderer, nameSkeletonRenderer, skills);
    }

    /// <summary>
    /// When the skill's owner is the selected ship, the dialogue UI shows its skillText. Otherwise
    /// the line plays on its visible first-person blood bar, with audio only when a
    /// BattleLinesConfig entry exists.
    /// </summary>
    void FirstAnimation(ISkill skill)
    {
        IUnitController unit = skill.Controller;
        UDebug.Log("第一人称技能:" + unit.WarshipName);

        if (controller.CurSelectShip() == unit)
        {
            ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>(unit.FigureID);
            BattleDialogueUI.Instance.ShowMessage(unit, config.skillText);
        }
        else
        {
            for (int i = 0; i < fpBloodList.Count; i++)
            {
                if (fpBloodList[i].ship != null && fpBloodList[i].ship.InstanceId == unit.InstanceID && fpBloodList[i].root.activeSelf == true)
                {
                    ShipFigureConfig config = DataCenter.Instance.GetConfigData<ShipFigureConfig>(fpBloodList[i].ship.FigureID);
                    BattleLinesConfig cof = DataCenter.Instance.GetConfigData<BattleLinesConfig>(config.skillText);
                    if (cof != null)
                    {
                        fpBloodList[i].ShowLine(cof.lines, cof.time);
                        BattleDialogueUI.Instance.PlaySkillAudio(cof, unit.UnitTransform.gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// get UI Node;
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public GameObject GetUINode(string name)
    {
        // Returns null for names that are not registered in uiNodeDic.
        if (uiNodeDic.ContainsKey(name) == true)
        {
            return uiNodeDic[name];
        }
        return null;
    }

    /// <summary>
    /// get text Node;
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Text GetUIText(string name)
    {
        // The name must be in uiNodeDic, because the result of GetUINode is used without a null
        // check.
        Text text = GetUINode(name).GetComponent<Text>();
        return text;
    }

    /// <summary>
    /// can click event;
    /// </summary>
    /// <param name="isPlayReverse"></param>
    public void ControlPlayAllAnimation(bool isPlayReverse)
    {
        // true rewinds the card, view and top-bar animations to their start (hidden); false
        // replays them. The skill dots get the opposite flag, so they are shown only when the
        // panel is opening.
        if (isPlayReverse)
        {
            jixie.DORewind();
            CardGroup.DORewind();
            if (view.gameObject.activeSelf == true)
            {
                view.DORewind();
            }
            DoSkillDotsTweeen(!isPlayReverse);
        }
        else
        {
            jixie.DORestart(true);
            CardGroup.DORestart(true);
            if (view.gameObject.activeSelf == true)
            {
                view.DORestart(true);
            }
            DoSkillDotsTweeen(!isPlayReverse);
        }

        CommonFunction.PlayStartOrBackAnimation(combat_rightup, "BattleUI_UP", isPlayReverse);
        // Only one of the auto and retreat buttons is animated, chosen by whether the auto button
        // is active.
        if (automateAni.gameObject.activeInHierarchy)
        {
            CommonFunction.PlayStartOrBackAnimation(automateAni, "BattleUI_UP", isPlayReverse);
        }
        else
        {
            CommonFunction.PlayStartOrBackAnimation(retreatAni, "BattleUI_UP", isPlayReverse);
        }
    }

    /// <summary>
    /// The corner node is hidden by scaling it to zero, while the HUD text, blood bars, target
    /// markers and blood01's parent are deactivated.
    /// </summary>
    public void ControlPartUIActive(bool isClose)
    {
        if (isClose)
        {
            uiNodeDic["cornerNode"].transform.localScale = Vector3.zero;
        }
        else
        {
            uiNodeDic["cornerNode"].transform.localScale = Vector3.one;
        }
        uiNodeDic["HUDText"].SetActive(!isClose);
        uiNodeDic["BloodNode"].SetActive(!isClose);
        uiNodeDic["FxTargetNode"].SetActive(!isClose);
        uiNodeDic["blood01"].transform.parent.gameObject.SetActive(!isClose);
    }



    /// <summary>
    /// Runs every frame. Tips and skill progress are refreshed before the card status, so the cards
    /// read this frame's values.
    /// </summary>
    protected override void OnUpdate()
    {
        UpdateAllTips();
        UpdateSkillProgress();
        BattleUITools.Instance.Update();
        SetCardStatus();
        ShowCurApValue(BattleController.CurrentFloatAP);

        // Once timeOffset reaches 0.8 s, every frame clears isPlaying; timeOffset is not reset in
        // this method.
        if (timeOffset < 0.8f)
        {
            timeOffset += Time.deltaTime;
        }
        else
        {
            if (isPlaying)
            {
                isPlaying = false;
            }
        }

        // Only first-person bars that have a ship assigned refresh their HP.
        for (int i = 0; i < fpBloodList.Count; i++)
        {
            if (fpBloodList[i].ship != null)
            {
                fpBloodList[i].RefreshHP();
            }
        }
        UpdateSimuInfo();
        UpdateBuff();
    }

    /// <summary>
    /// Runs only in SIMULATIONDEFEND and refreshes about once a second using TimeManager's delta. A
    /// nextSurplusTime of 0 or less is shown as "--".
    /// </summary>
    private void UpdateSimuInfo()
    {
        if (battleType != EnumBattleType.SIMULATIONDEFEND)
            return;
        simuInterval += TimeManager.DeltaTime;
        if (simuInterval >= 1)
        {
            simuInterval = 0;
            if (controller is SimulationDefendController)
            {
                var tmp = (controller as SimulationDefendController).GetSpawnInfo();
                var cof = DataCenter.Instance.GetConfigData<TranslationConfig>(13062002);
                cof.SetText(simulationInfo_Text1, tmp.curNumber + "/" + tmp.maxNumber);
                var cof2 = DataCenter.Instance.GetConfigData<TranslationConfig>(13062003);
                cof2.SetText(simulationInfo_Text2, tmp.nextSurplusTime > 0 ? tmp.nextSurplusTime + "" : "--");
            }
        }
    }

    /// <summary>
    /// TryGetValue sets tips to null for units without a tip, so the corner toggle is skipped for
    /// them. Corners are hidden in first-person view and shown otherwise.
    /// </summary>
    public void UpdateAllTips()
    {
        List<IUnitController> teamList = controller.GetEnemyList(1, 1);
        ShipTips tips = null;
        for (int i = 0; i < teamList.Count; i++)
        {
            if (warShipTipOutScreenDic.TryGetValue(teamList[i], out tips))
            {
                BattleUITools.Instance.SetShipTipsPosition(tips, teamList[i]);
            }
            if (firstPerson && tips != null && tips.corner.activeSelf == true)
            {
                tips.corner.SetActive(false);
            }
            else if (!firstPerson && tips != null && tips.corner.activeSelf == false)
            {
                tips.corner.SetActive(true);
            }
        }

        //for now to attent the enemy who is dragging
        List<IUnitController> enemyList = controller.GetEnemyList(0, 1);
        // Only ShipController entries of the other side's list get their tips positioned.
        for (int i = 0; i < enemyList.Count; i++)
        {
            if (enemyList[i] is ShipController && warShipTipOutScreenDic.TryGetValue(enemyList[i], out tips))
            {
                BattleUITools.Instance.SetShipTipsPosition(tips, enemyList[i]);
            }
        }

    }

    /// <summary>
    /// self formation
    /// </summary>
    void InitSelfFormation()
    {
        // Hides every card slot; InitSelfCard shows a slot again as it fills it.
        for (int i = 0; i < cardGroupList.Count; i++)
        {
            cardGroupList[i].CardObj.transform.parent.gameObject.SetActive(false);
        }
    }

    void SelfShipBorn()
    {
        // Only PVP, ARENA and SIMULATIONDRAG fill the cards ahead of spawning. fpBloodList is
        // indexed in team order, so it needs at least as many entries as the team.
        if (battleType == EnumBattleType.PVP || battleType == EnumBattleType.ARENA || battleType == EnumBattleType.SIMULATIONDRAG)
        {
            List<WarShipProfile> teamMemberList = controller.GetWarShipBattleList(); 
            if (teamMemberList == null) return;

            for (int i = 0; i < teamMemberList.Count; i++)
            {
                InitSelfCard(teamMemberList[i].InstanceId, null);
                if (teamMemberList[i].CurrentHp > 0)
                {
                    fpBloodList[i].SetShip(teamMemberList[i]);
                }
            }
        }
        HideTeamOrPersonChage();
    }

    /// <summary>
    /// An existing card is marked as born and shows its active skill cost; an unknown ship gets a
    /// new card built from the live unit.
    /// </summary>
    private void SetSelfCard(IUnitController selfTeam)
    {
        BattleShipCard card = null;
        if (shipControllerDic.TryGetValue(selfTeam.InstanceID, out card))
        {
            card.cardData = selfTeam;
            card.isBorn = true;
            TranslationConfig cof = DataCenter.Instance.GetConfigData<TranslationConfig>(StaticIntegerConfig.B_11014060);
            cof.SetText(card.skilldot, card.profile.ActiveSkill.Cost);
        }
        else
        {
            InitSelfCard(selfTeam.InstanceID, selfTeam);
        }
        HideTeamOrPersonChage();
    }

    /// <summary>
    /// The left-switch button is shown only when the player can operate, there is more than one
    /// ship, and the battle is neither a drag battle nor PVP. For example, three ships in a normal
    /// battle show it, while the same team in PVP hides it.
    /// </summary>
    void HideTeamOrPersonChage()
    {
        //ship is too much
        if (controller.IsCanOperator)
        {
            if (controller.teamSeaLists != null)
            {
                if (controller.teamSeaLists[0].Count > 1)
                {
                    GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(true);
                }
                else
                {
                    GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(false);
                }
            }
            else
            {
                GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(false);
            }
        }
        else
        {
            GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(false);
        }

        //do not show the change if there is one ship in battle
        bool singleShip = false;
        if (controller != null)
        {
            if (controller.teamSeaLists != null)
            {
                if (controller.teamSeaLists[0].Count == 1)
                {
                    GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(false);
                    singleShip = true;
                }
            }
        }
        if (!singleShip)
        {
            if (IsDragShipBattle || BattleType == EnumBattleType.PVP)
            {
                GetUIObject("combat_leftdown/CardGroup/btnLeft").gameObject.SetActive(false);
            }
        }

    }


    /// <summary>
    /// The next free slot is the current card count; for example, two existing cards put this ship
    /// in cardGroupList[2]. The method returns early when all slots are used, the profile is
    /// missing, the ship is at 0 HP or a card already exists for it.
    /// </summary>
    private void InitSelfCard(ulong instanceId, IUnitController unit)
    {
        WarShipProfile profile = Singleton<UserManager>.Instance.GetShipData(instanceId);
        int memberCount = shipControllerDic.Count;
        if (memberCount >= cardGroupList.Count || profile == null || profile.CurrentHp <= 0) return;
        if (shipControllerDic.ContainsKey(profile.InstanceId)) return;

        cardGroupList[memberCount].cardData = unit;
        cardGroupList[memberCount].isBorn = unit != null;
        cardGroupList[memberCount].profile = profile;
        cardGroupList[memberCount].iconBlood.transform.parent.transform.gameObject.SetActive(true);
        // Integer HP is converted to a fraction, so 450 of 1500 gives 0.3.
        SetCardBlood(cardGroupList[memberCount].iconBlood, profile.CurrentHp / (float)profile.MaxHp);
        SetCardInfo(cardGroupList[memberCount], profile);
        EventTriggerListener.Get(cardGroupList[memberCount].card_diban1).onClick = SetSelfStatusDown;
        EventTriggerListener.Get(cardGroupList[memberCount].card_diban1).onBeginDrag = OnDragStart;
        EventTriggerListener.Get(cardGroupList[memberCount].card_diban1).onDrag = OnDrag;
        EventTriggerListener.Get(cardGroupList[memberCount].card_diban1).onEndDrag = OnDragEnd;
        shipControllerDic.Add(profile.InstanceId, cardGroupList[memberCount]);
    }

    /// <summary>
    /// A ratio above 0.3 uses ApColor[0] and anything lower uses ApColor[2]. Exactly 0.3, as in
    /// 450/1500, already takes the low color.
    /// </summary>
    void SetCardBlood(Image img, float hp)
    {
        if (hp > 0.3)
        {
            img.color = ApColor[0];
        }
        else
        {
            img.color = ApColor[2];
        }
        img.fillAmount = hp;
    }

    /// <summary>
    /// Fills icon, type and status flags. The view stays hidden except at guide node 2, and always
    /// in drag battles. Drag cards show the deployment cost before the ship is born and the active
    /// skill cost after.
    /// </summary>
    void SetCardInfo(BattleShipCard card, WarShipProfile teamMember)
    {
        card.ren.sprite = BattleUITools.Instance.GetShipIcon(teamMember.SkinIconMax);
        card.choose.gameObject.SetActive(false);
        CommonFunction.GetShipTypeIconNameByType(card.wofang_jianzhong, teamMember.Class);
        card.Dead_item.gameObject.SetActive(false);
        card.CardObj.transform.parent.gameObject.SetActive(true);
        // The oil icon shows at Oil 0 or below; the ammo icon only at exactly 0 ammo.
        card.oil.SetActive(teamMember.Oil <= 0);
        card.bullet.SetActive(teamMember.CurAmmo == 0);
        //第一次新手教程展示所有设置界面;
        if (Singleton<UserManager>.Instance.GuideNode != 2)
        {
            view.gameObject.SetActive(false);
        }

        if (IsDragShipBattle)
        {
            view.gameObject.SetActive(false);

            card.model2.SetActive(true);
            card.skilldot.gameObject.SetActive(true);
            if (card.isBorn == false)
            {
                TranslationConfig cof = DataCenter.Instance.GetConfigData<TranslationConfig>(StaticIntegerConfig.B_11014060);
                cof.SetText(card.skilldot, teamMember.Cost);
            }
            else
            {
                TranslationConfig cof = DataCenter.Instance.GetConfigData<TranslationConfig>(StaticIntegerConfig.B_11014060);
                cof.SetText(card.skilldot, teamMember.ActiveSkill.Cost);
            }
            SetOneCardStatus(card, false);
        }
        SetSkillIcon(teamMember, card.skillIcon);
    }




}
