/*
 * Drives the battle screen's first-person view toggle, the off-screen arrows for ships, the skill
 * cooldown display on ship cards, and the floating health bars and damage numbers attached to
 * units. FirstPlayerShotMode flips the shared firstPerson flag, decides which player health bars
 * show, rewires the auto-battle button and tells the controller of the change, passing
 * FirstCameraAnim as a callback. ChangeShipCamera switches focus with a coroutine that toggles the
 * view out and back in around the new selection, and the changeCameraCoroutine field lets only one
 * switch run at a time. InitBloodUI and InitDamageNodeUI create one bar and one damage node per
 * unit, kept in bloodManageDic and damageEffectDic, which SetBlood and the attack and skill
 * handlers then refresh. DoWithZeroBloodEvent marks a bar as retreated or dead so that SetBlood
 * stops bringing back its loss effect, and every loaded prefab instance is recorded in
 * _loadObjDict under its asset name.
 */
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;
using Summoner;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using Newtonsoft.Json.Linq;
using Manager;
using UnityEngine.EventSystems;

public partial class BattleUI : UIBase<BattleUI>
{
    /// <summary>
    /// Shows the "team1" sprite on the formation button and hides its "qiehuan" child.
    /// </summary>
    private void changeFirst()
    {
        uiNodeDic["formationModel"].transform.GetChild(0).GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", "team1");
        uiNodeDic["formationModel"].transform.Find("qiehuan").gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as changeFirst, but uses the "team1Light" sprite.
    /// </summary>
    private void changeForward()
    {
        uiNodeDic["formationModel"].transform.GetChild(0).GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", "team1Light");
        uiNodeDic["formationModel"].transform.Find("qiehuan").gameObject.SetActive(false);
    }

    /// <summary>
    /// 改变第一人称视角战船
    /// </summary>
    /// <param name="data"></param>
    private void ChangeShipCamera(PointerEventData data)
    {
        // Clicks are ignored while an earlier switch is still running; the coroutine clears this
        // field itself when it ends.
        if (changeCameraCoroutine != null)
        {
            return;
        }
        IUnitController ship = null;
        // The clicked object's name is read as the unit index, so a name that is not a number
        // makes Convert.ToInt64 throw.
        ship = controller.GetUnitByIndex(Convert.ToInt64(data.pointerPress.gameObject.name));
        // Unknown or dead ships cannot take the focus.
        if (ship == null || ship.CurrentHp <= 0)
        {
            return;
        }        
        Debug.Log("更改第一人称聚焦船为:" + controller.CurSelectShip().WarshipName);
        changeCameraCoroutine = CoroutineManager.Instance.StartCoroutine(ChangeShipCamera(ship));
    }

    /// <summary>
    /// 切换第一人称视角的舰体(协程方法)
    /// </summary>
    /// <param name="ship"></param>
    /// <returns></returns>
    private IEnumerator ChangeShipCamera(IUnitController ship)
    {
        // Each FirstPlayerShotMode call flips the view. The first call leaves the current state,
        // and after 0.3 s the new ship is selected and a second call flips back. If the ship died
        // during the wait, only the first flip happens.
        FirstPlayerShotMode(null);
        yield return StaticCoroutine.WaitForSecond(0.3f);
        if (ship.CurrentHp > 0)
        {
            controller.OnSelectShip(ship);
            FirstPlayerShotMode(null);
            yield return StaticCoroutine.WaitForSecond(0.3f);
        }
        // Clearing the guard re-enables clicks. This comes about 0.6 s after the start, or 0.3 s
        // if the ship died.
        changeCameraCoroutine = null;
        yield break;
    }

    /// <summary>
    /// 第一人称开关
    /// </summary>
    /// <param name="data"></param>
    void FirstPlayerShotMode(PointerEventData data)
    {
        // With no selected ship, the toggle does nothing and firstPerson keeps its value.
        if (controller.CurSelectShip() == null)
        {
            return;
        }

        // Entering first person is always allowed. While already in it, the toggle is refused if
        // SelectedShip has no HP left.
        if (firstPerson)
        {
            if (controller.SelectedShip.CurrentHp <= 0)
            {
                return;
            }
        }

        // This runs before the flag flips, so it sees the old value. On entering (flag still
        // false), it plays myBlood backwards and restarts CardGroup.
        FirstCameraAnim();

        firstPerson = !firstPerson;

        if (firstPerson)
        {
            
            // In first person, each fpBloodList entry refreshes and gets the ChangeShipCamera
            // click handler only while its ship is alive. Dead or empty entries have their handler
            // removed.
            for (int i = 0; i < fpBloodList.Count; i++)
            {
                fpBloodList[i].RefreshBloodActive();

                if (fpBloodList[i].ship != null && fpBloodList[i].ship.CurrentHp > 0)
                {
                    PointerEventTrigger.Get(fpBloodList[i].root).onClick = ChangeShipCamera;
                }
                else
                {
                    PointerEventTrigger.Get(fpBloodList[i].root).onClick = null;
                }
            }
        }

        // Enemy bars are left alone. In first person, player bars other than the focused ship are
        // hidden. The rest are switched on only for living units, and dead units' bars are not
        // hidden here.
        foreach (KeyValuePair<IUnitController, ShipBlood> value in bloodManageDic)
        {
            if (value.Value.isEnemy)//敌方舰船
            {
                continue;
            }
            //处于第一人称视角
            if (firstPerson && controller.CurSelectShip() != null)
            {
                if (value.Key != controller.CurSelectShip())//不是聚焦舰船不显示
                {
                    value.Value.root.SetActive(false);
                    continue;
                }
            }
            if (value.Key.CurrentHp > 0)
            {
                value.Value.root.SetActive(true);
            }
        }
        // Remembered so the dialogue window opened or closed below is the one for this ship.
        curShowWindowShip = controller.SelectedShip;

        if (firstPerson)
        {
            // While in first person, the auto-battle button only shows a "not allowed" tip (text
            // 53002 on entry, 53003 on click).
            PointerEventTrigger.Get(uiNodeDic["automateBattle"]).onClick = ShowBanAutoTips;
            uiNodeDic["fankui1_group"].SetActive(true);
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(53002);
            config.SetText(uiNodeDic["autoTip"].transform.GetChild(0).GetComponent<Text>());
            uiNodeDic["autoTip"].gameObject.SetActive(true);
            // DOScaleZ(1, 0) is a zero-length tween, so SetDelay(3) makes it a 3-second timer
            // whose completion hides the tip.
            uiNodeDic["autoTip"].transform.DOScaleZ(1, 0).SetDelay(3).OnComplete(() => { uiNodeDic["autoTip"].gameObject.SetActive(false); });
            BattleDialogueUI.Instance.ShowDialogue(curShowWindowShip);
        }
        else
        {
            // On leaving, the normal AutoBattle handler comes back, and
            // BattleController.AutoBattle is restored from tacticsAutoModel.
            PointerEventTrigger.Get(uiNodeDic["automateBattle"]).onClick = AutoBattle;
            BattleController.AutoBattle = tacticsAutoModel;
            uiNodeDic["fankui1_group"].SetActive(false);
            BattleDialogueUI.Instance.CloseFirstWindowUI(curShowWindowShip);
        }

        string str = string.Empty;
        if (firstPerson)
        {
            str = "mainViewBack";
        }
        else
        {
            str = "mainView";
        }

        uiNodeDic["view"].GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", str);

        // The controller gets the new state and FirstCameraAnim as its callback, so the animation
        // can be played again for the new flag value.
        FirstPersonParam para = new FirstPersonParam() { toFirstPerson = firstPerson, callBack = FirstCameraAnim };
        controller.FirstPlayerShotMode(new GameEvent(para, 0));

        // Called last so the button reflects the AutoBattle value restored above.
        SetAutoBattleBtnState(BattleController.AutoBattle);
    }

    public IEnumerator SetClickFunction()
    {
        // The view button becomes clickable only 2 s after this coroutine starts.
        yield return StaticCoroutine.WaitForSecond(2f);
        PointerEventTrigger.Get(uiNodeDic["view"]).onClick = FirstPlayerShotMode;
    }

    void ShowBanAutoTips(PointerEventData data)
    {
        // If the tip is already showing, nothing restarts, so repeated clicks do not stack timers
        // or change the text.
        if (uiNodeDic["autoTip"].gameObject.activeSelf)
        {
            return;
        }

        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(53003);
        config.SetText(uiNodeDic["autoTip"].transform.GetChild(0).GetComponent<Text>());
        uiNodeDic["autoTip"].gameObject.SetActive(true);
        uiNodeDic["autoTip"].transform.DOScaleZ(1, 0).SetDelay(3).OnComplete(() => { uiNodeDic["autoTip"].gameObject.SetActive(false); });
    }

    public void FirstCameraAnim()
    {
        // Reads the current flag, so the caller decides which branch runs by calling before or
        // after flipping firstPerson.
        if (firstPerson)//玩家进入第一人称视角
        {
            // myBlood is re-enabled first because a tween on an inactive object would not be seen.
            if (!uiNodeDic["myBlood"].gameObject.activeSelf)
            {
               uiNodeDic["myBlood"].gameObject.SetActive(true);
            }
            uiNodeDic["myBlood"].GetComponent<DOTweenAnimation>().DORestart(true);
            CardGroup.DOPlayBackwards();
        }
        else
        {
            // Leaving first person makes sure the lower-left combat panel is active, reverses the
            // myBlood tween and replays the card group.
            if (!uiNodeDic["combat_leftdown"].gameObject.activeSelf)
            {
                uiNodeDic["combat_leftdown"].gameObject.SetActive(true);
            }
            uiNodeDic["myBlood"].GetComponent<DOTweenAnimation>().DOPlayBackwards();
            CardGroup.DORestart(true);
        }
    }

    /// <summary>
    /// 设置舰船箭头的位置或可见性(_blood:需要操作的物体)
    /// </summary>
    /// <param name="go"></param>
    private void SetWarShipTipPositionOrVisible(IUnitController go)
    {

        // The classes named below (ShipType 8 to 11) get no off-screen arrow; classes 1 to 7 get one.
        if (go is ShipController)                                               //是否为战舰
        {
            // Only ShipController units get arrows, and carrier-type ships return early. Each
            // arrow is created on first request, cached per unit in warShipTipOutScreenDic and
            // repositioned on every call.
            ShipTips tran_targethint = null;
            if (go.UnitType == (int)ShipType.分队长舰 || go.UnitType == (int)ShipType.护卫航母 || go.UnitType == (int)ShipType.战斗护卫航母 || go.UnitType == (int)ShipType.大型航母)
            {
                Debug.Log("航母飞机");
                return;
            }
            if (!warShipTipOutScreenDic.TryGetValue(go, out tran_targethint))
            {
                tran_targethint = CreateAndPlayTipBornAnimation(go);
            }
            BattleUITools.Instance.SetShipTipsPosition(tran_targethint, go);
        }
    }

    /// <summary>
    /// 销毁军舰箭头(ui),军舰死亡时执行的方法()
    /// </summary>
    /// <param name="go"></param>
    private void PlayDeadTipsInfo(IUnitController go)
    {
        // The arrow is only hidden, not destroyed. Removing the entry means a later
        // SetWarShipTipPositionOrVisible call for the same unit would build a new arrow.
        ShipTips tran_targethint = null;
        if (warShipTipOutScreenDic.TryGetValue(go, out tran_targethint))
        {//如果存在,直接隐藏箭头
            tran_targethint.corner.SetActive(false);
        }
        warShipTipOutScreenDic.Remove(go);
    }

    private ShipTips CreateAndPlayTipBornAnimation(IUnitController fight_obj)                      //创建动画播放跳转方法
    {
        // Every call loads a new corner instance. The Contains check keeps each instance only once
        // in the _loadObjDict["corner"] list.
        GameObject go = AssetManager.LoadGameObjectSync("corner");
        if (!_loadObjDict.ContainsKey("corner"))
        {
            _loadObjDict["corner"] = new List<GameObject>();
        }
        if (!_loadObjDict["corner"].Contains(go))
        {
            _loadObjDict["corner"].Add(go);
        }

        // Without a corner node, null is returned and the unit is not registered in
        // warShipTipOutScreenDic.
        if (null == uiNodeDic["cornerNode"]) 
        {
            return null;
        }
        go.GetComponent<Transform>().SetParent(uiNodeDic["cornerNode"].transform, false);
        go.transform.SetAsFirstSibling();
        go.transform.localScale = Vector3.one;
        // Parked at (1000, -1000) locally until its position is set below.
        go.transform.localPosition = new Vector3(1000, -1000, 0);

        Animator an = go.GetComponent<Animator>();

        ShipTips shipIcon = new ShipTips(go);

        // Only the first arrow for a unit is registered.
        if (!warShipTipOutScreenDic.ContainsKey(fight_obj))
        {
            warShipTipOutScreenDic.Add(fight_obj, shipIcon);
        }

        // Restarts the corner animation from frame 0 on every layer.
        an.DORestart(true);
        an.Play("Corner", -1, 0f);
        //根据舰船类型进行的舰种赋值
        CommonFunction.GetShipTypeText((ShipType)fight_obj.UnitType, UITextIDEnum.BattleUI, shipIcon.Text_jianzhong);

        TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11014074);
        config.SetText(shipIcon.Text_name, fight_obj.WarshipName);


        // The only caller, SetWarShipTipPositionOrVisible, passes ShipController units, so the
        // cast matches the units that reach here.
        ShipController shipController = fight_obj as ShipController;
        
        string iconMs = shipController.SkinIconMin;
        Sprite sprite = AssetManager.LoadSpriteSync(iconMs);
        // A missing skin icon falls back to the "icon_c_c_temporary" sprite.
        if(sprite == null)
        {
            sprite = AssetManager.LoadSpriteSync("icon_c_c_temporary");
        }
        shipIcon.icon.sprite = sprite;

        // Team 0 gets the blue palette and every other TeamID the red and orange one. The same
        // split is used for the health bars in InitBloodUI.
        if (fight_obj.TeamID == 0)//TeamID表示所属的队伍，从服务器接收。//1左边队伍     0右边队伍   //1 target      0own
        {
            shipIcon.Text_jianzhong.GetComponent<Shadow>().effectColor = new Color(0.02745098f, 0.3882353f, 0.6117647f);//字体描边 蓝紫
            shipIcon.Text_name.GetComponent<Shadow>().effectColor = new Color(0.02745098f, 0.3882353f, 0.6117647f, 1);
            shipIcon.bg.color = new Color(0f, 0.70980394f, 1, 1);
            shipIcon.smooth_DC.color = new Color(0f, 0.70980394f, 1, 1);
            shipIcon.ball.color = new Color(0f, 0.70980394f, 1, 1);
            shipIcon.ball_white.color = new Color(0.24313726f, 0.24313726f, 0.31764707f, 1);
            shipIcon.jiantou.color = new Color(0.24313726f, 0.24313726f, 0.31764707f, 1);
        }
        else
        {
            shipIcon.Text_jianzhong.GetComponent<Shadow>().effectColor = new Color(0.5019608f, 0, 0, 1);
            shipIcon.Text_name.GetComponent<Shadow>().effectColor = new Color(0.5019608f, 0, 0, 1);
            shipIcon.bg.color = new Color(0.8392157f, 0.08627451f, 0, 1);
            shipIcon.smooth_DC.color = new Color(0.8392157f, 0.08627451f, 0, 1);
            shipIcon.ball.color = new Color(0.8392157f, 0.08627451f, 0, 1);
            shipIcon.ball_white.color = new Color(0.8901961f, 0.4392157f, 0.19607843f, 1);
            shipIcon.jiantou.color = new Color(0.8901961f, 0.4392157f, 0.19607843f, 1);

        }

        float f = 0;
        // Team 0 arrows start at the unit's converted position, while other teams start at the
        // fixed point (944, 378, 0).
        if (fight_obj.TeamID == 0)
        {
            shipIcon.corner.transform.position = BattleUITools.Instance.ConvertpostionRef(fight_obj.Position,ref f);
        }
        else
        {
            shipIcon.corner.transform.position = new Vector3(944f, 378f, 0);
        }

        shipIcon.corner.SetActive(true);

        return shipIcon;
    }

    public void SetButtonIsClick(bool isClick,bool isSpecial,bool isClickAutomate = false,bool isOnSkill=false)
    {
        
        // Clicks are turned on or off through raycastTarget. isSpecial or a tutorial forces the
        // four buttons off whatever isClick says.
        if(isSpecial || controller is TutorialController)
        {
            uiNodeDic["pauseBtn"].GetComponent<Image>().raycastTarget = false;
            uiNodeDic["retreatBtn"].GetComponent<Image>().raycastTarget = false;
            uiNodeDic["showRange"].GetComponent<Image>().raycastTarget = false;
            uiNodeDic["formationModel"].GetComponent<Image>().raycastTarget = false;
        }
        else
        {
            uiNodeDic["pauseBtn"].GetComponent<Image>().raycastTarget = isClick;
            uiNodeDic["retreatBtn"].GetComponent<Image>().raycastTarget = isClick;
            uiNodeDic["showRange"].GetComponent<Image>().raycastTarget = isClick;
            uiNodeDic["formationModel"].GetComponent<Image>().raycastTarget = isClick;
        }
        // The auto-battle button follows isClickAutomate, except in a tutorial, where it is always
        // off.
        uiNodeDic["automateBattle"].GetComponent<Image>().raycastTarget = controller is TutorialController ? false : isClickAutomate;
        // The ship cards are skipped only when isClick is false and isOnSkill is true. Disabling
        // buttons during a skill leaves the cards as they are, while isClick = false with
        // isOnSkill = false turns them off.
        if (isClick || !isOnSkill)
        {
            for (int i = 0; i < cardGroupList.Count; i++)
            {
                cardGroupList[i].card_diban1.GetComponent<Image>().raycastTarget = isClick;
            }
        }
    }

    public GameObject GetCardObject(IUnitController unit)
    {
        // Returns null for a null unit or for a unit that has no ship card.
        if (unit != null && shipControllerDic.ContainsKey(unit.InstanceID))
            return shipControllerDic[unit.InstanceID].CardObj;
        return null;
    }

    public void PlaySkillCD(ISkill skill)
    {
        IUnitController ship = skill.Controller;
        var cd = skill.CDTime;
        BattleShipCard bs = null;
        // Ships without a card are skipped. The countdown text comes from translation entry
        // 11014066.
        if (shipControllerDic.TryGetValue(ship.InstanceID, out bs))
        {
            // The whole remaining CD is shown. For example, a CD of 75 displays 75, and only a CD
            // of 0 or less counts as ready here.
            long second = cd;
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11014066);
            config.SetText(bs.skillCD, second);
            // The timer and the loading mask are visible only while the cooldown is above zero.
            bs.time_count.SetActive(cd > 0);
            bs.loading_zhezhao.gameObject.SetActive(cd > 0);
            if (second > 0)
            {
                bs.ani.Play("normal_card", -1, 0);
                bs.fullskill_effect.SetActive(false);
            }
            else
            {
                // The "fullCD" ready animation and effect play only for a card whose ship is still
                // alive.
                if (bs.cardData.CurrentHp > 0)
                {
                    bs.ani.Play("fullCD", -1, 0);
                    bs.fullskill_effect.SetActive(true);
                }
            }
        }
    }

    public void UpdateSkillProgress()
    {
        // Sorts each skill's card into one of three states: cooling and alive, ready and alive, or
        // dead.
        for (int i = 0; i < skillList.Count; i++)
        {
            BattleShipCard bs = null;
            if (shipControllerDic.TryGetValue(skillList[i].Controller.InstanceID, out bs))
            {
                if (skillList[i].CDTime > 0 && skillList[i].Controller.CurrentHp > 0)
                {
                    // Masks shrink as loading proceeds. For example, progress 0.25 gives a
                    // fillAmount of 0.75, and the ready effect stays hidden.
                    float progress = skillList[i].LoadingProgress;
                    bs.loading_zhezhao.fillAmount = 1 - progress;                    
                    bs.skillFillAmount.fillAmount = 1 - progress;

                    
                    if (bs.FX_UI_Yazhi_01.activeInHierarchy)
                    {
                        bs.FX_UI_Yazhi_01.SetActive(false);
                    }
                    
                }
                else if (skillList[i].CDTime <= 0 && skillList[i].Controller.CurrentHp > 0)
                {
                    // A ready skill on a live ship clears the masks and shows the ready effect.
                    bs.loading_zhezhao.fillAmount = 0;                    
                    bs.skillFillAmount.fillAmount = 0;

                    if (!bs.FX_UI_Yazhi_01.activeInHierarchy)
                    {
                        bs.FX_UI_Yazhi_01.SetActive(true);
                    }
                }
                else
                {
                    bs.loading_zhezhao.fillAmount = 0;                  
                    bs.skillFillAmount.fillAmount = 0;
                    // For a dead ship, the effect is deleted once and the field is set to null, so
                    // later passes skip it.
                    if (bs.FX_UI_Yazhi_01 != null)
                    {
                        BattleUITools.Instance.DelCardEffect(bs.FX_UI_Yazhi_01.transform);
                        bs.FX_UI_Yazhi_01 = null;
                    }
                }
            }
        }
    }

    private void UnloadSpine()
    {
        // Reads the "skipRole" player preference with a default of 0.
        int skipRole = 0;
        skipRole = PlayerPrefs.GetInt("skipRole", skipRole);
        // Unloading happens only when the figure config has at least two skill paths, skipRole is
        // not 1 and auto battle is off. The skill ship's spine and SkillPathList[1] are then
        // released.
        if (spineFigureConfig != null && spineFigureConfig.SkillPathList.Count >= 2 && skipRole != 1 && !BattleController.AutoBattle)
        {
            if (skillShipProfile != null)
            {
                AssetManager.Unload(skillShipProfile.SpinePath, false);
            }
            AssetManager.Unload(spineFigureConfig.SkillPathList[1], false);
        }
    }

    public void SetSkillIcon(WarShipProfile ship, Image skillIcon)
    {
        // A ship with no active skill hides the icon's parent instead of setting a sprite.
        if (ship.ActiveSkill != null)
            skillIcon.sprite = AssetManager.FetchSpriteSync("SkillIcon", ship.ActiveSkill.Icon);
        else
            skillIcon.transform.parent.gameObject.SetActive(false);
    }


    public void InitBloodUI(IUnitController followObj)
    {
        Debug.Log("followObj:::"+followObj.TeamID);
        // Each unit gets exactly one bar. Later calls for the same unit do nothing.
        if (!bloodManageDic.ContainsKey(followObj))
        {
            Transform trans = uiNodeDic["BloodNode"].transform;

            GameObject go = AssetManager.LoadGameObjectSync("Blood2D");

            if (!_loadObjDict.ContainsKey("Blood2D"))
            {
                _loadObjDict["Blood2D"] = new List<GameObject>();
            }
            if (!_loadObjDict["Blood2D"].Contains(go))
            {
                _loadObjDict["Blood2D"].Add(go);
            }
            // Placed at x = -2000 before parenting; SetParent with worldPositionStays false keeps
            // that local position under BloodNode.
            go.transform.localPosition = new Vector3(-2000, 0, 0);
            go.transform.SetParent(trans, false);
            ShipBlood b = new ShipBlood(go);

            // isEnemy means the player has no ship data for this InstanceID. It is not taken from
            // TeamID, which drives the colours below.
            if(Singleton<UserManager>.Instance.GetShipData(followObj.InstanceID) == null)
            {
                b.isEnemy = true;
            }
            else
            {
                b.isEnemy = false;
            }

            bloodManageDic.Add(followObj, b);
            // Buildings follow their "IsStartBuildNode" child and use the building bar; ships
            // follow "BloodNode" and use the ship bar.
            if (followObj is BuildingUnitController)
            {
                Transform trans_follow = GetUIObject(followObj.UnitTransform, "IsStartBuildNode").transform;
                go.GetComponent<Follow3DObject>().SetTarget(trans_follow, false, true);

                b.shipblood.SetActive(false);
                b.buildingblood.SetActive(true);
                // Team 0 gets a blue bar (51, 219, 255) and other teams a red one (218, 16, 16).
                if (followObj.TeamID == 0)
                {
                    if (b.blood_build != null)
                    {
                        b.blood_build.color = new Color(51 / 255f, 219 / 255f, 1f, 1);
                    }
                }
                else
                {
                    //redcard
                    if (b.blood_build != null)
                    {
                        b.blood_build.color = new Color(218 / 255f, 16 / 255f, 16 / 255f, 1);
                    }
                }
                SetBlood(followObj);
            }
            else
            {
                b.shipblood.SetActive(true);
                b.buildingblood.SetActive(false);
                Transform trans_follow = GetUIObject(followObj.UnitTransform, "BloodNode").transform;
                go.GetComponent<Follow3DObject>().SetTarget(trans_follow, false, true);
                ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(followObj.FigureID);

                ShipController shipController = followObj as ShipController;
                
                string iconMs = shipController.SkinIconMin;
                Sprite sprite = AssetManager.LoadSpriteSync(iconMs);
                if(sprite == null)
                {
                    sprite = AssetManager.LoadSpriteSync("icon_c_c_temporary");
                }
                b.icon_touxiang.sprite = sprite;
                b.Text_TAR.gameObject.SetActive(false);
                Image blood = b.blood;
                if (blood != null)
                {
                    // Team 0 ships take their fill and name from SetBlood. Other teams show their
                    // name and a full bar until the first hit updates them.
                    if (followObj.TeamID == 0)
                    {
                        
                        blood.color = new Color(51 / 255f, 219 / 255f, 1f, 1);
                        b.jinggao_icon.gameObject.SetActive(false);
                        b.name_diban.sprite = AssetManager.FetchSpriteSync("SP_and_Card", "zd_peop_list_name");
                        b.icon_touxiang_bg.color = new Color(0.24313726f, 0.24313726f, 0.31764707f, 1);

                        SetBlood(followObj);
                    }
                    else
                    {
                        blood.color = new Color(218 / 255f, 16 / 255f, 16 / 255f, 1);
                        b.name.text = followObj.WarshipName;
                        b.name_diban.sprite = AssetManager.FetchSpriteSync("SP_and_Card", "zd_peop_list_name02");
                        blood.fillAmount = 1;
                        b.icon_touxiang_bg.color = new Color(0.8901961f, 0.4392157f, 0.19607843f, 1);
                    }
                }

            }


        }
    }

    public void InitDamageNodeUI(IUnitController followObj)
    {
        
        // Nothing is built without a HUDText node or when the unit already has one. Each unit is
        // registered once.
        if (uiNodeDic["HUDText"] != null && !damageEffectDic.ContainsKey(followObj))
        {
            GameObject go = AssetManager.LoadGameObjectSync("DamageEffect");
            if (!_loadObjDict.ContainsKey("DamageEffect"))
            {
                _loadObjDict["DamageEffect"] = new List<GameObject>();
            }
            if (!_loadObjDict["DamageEffect"].Contains(go))
            {
                _loadObjDict["DamageEffect"].Add(go);
            }

            go.transform.SetParent(uiNodeDic["HUDText"].transform, false);

            if (followObj is BuildingUnitController)
            {
                Transform trans_follow = GetUIObject(followObj.UnitTransform, "IsStartBuildNode").transform;
                go.GetComponent<Follow3DObject>().SetTarget(trans_follow, false, true);
            }
            else
            {
                Transform trans_follow = GetUIObject(followObj.UnitTransform, "BloodNode").transform;
                go.GetComponent<Follow3DObject>().SetTarget(trans_follow, false, true);
            }
            // The LoseBloodEffect child is the Blood2DEffect that later receives this unit's
            // damage numbers.
            damageEffectDic.Add(followObj, go.transform.Find("LoseBloodEffect").GetComponent<Blood2DEffect>());
        }
    }

    private void RefreshShipBlood(AttackInfo attackInfo)
    {

        IUnitController ship = attackInfo.victim;
        Blood2DEffect be = null;
        BattleShipCard bs = null;
        // The number shows only if the victim has a damage node. The fourth argument marks a fully
        // absorbed hit, where damage is 0 and absorb is nonzero.
        if (damageEffectDic.TryGetValue(ship, out be))
        {
            BattleUITools.Instance.BloodEffect(attackInfo.damage.ToString(), attackInfo.isImmune, attackInfo.isHit, attackInfo.damage == 0 && attackInfo.absorb != 0, attackInfo.victim, be, DamageFontType.NormalFont);
        }
        SetBlood(ship);
        // When a team 1 ship (not an aircraft) reaches zero HP, the attacker's card, if it has
        // one, plays that ship's kill voice line anchored on the card.
        if (ship.TeamID == 1 && ship.CurrentHp <= 0)
        {
            if (!(ship is AircraftController))
            {
                if (shipControllerDic.TryGetValue(attackInfo.attacker.InstanceID, out bs))
                {
                    ShipFigureConfig scc = DataCenter.Instance.GetConfigData<ShipFigureConfig>(attackInfo.attacker.FigureID);
                    LineVoiceInfo lvi = LineVoiceInfo.Instance.GetLineVoiceInfo(scc.kill, bs.card_diban1.transform.parent.gameObject, false, false);
                    EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, lvi);
                }
            }
        }
        int index;
        // The boss bar is updated only for units in bossIndexDic that also report IsBoss.
        if (bossIndexDic.TryGetValue(ship, out index) && ship.IsBoss)
        {
            SetBossBlood(ship, attackInfo.damage, index);
        }
    }

    private void SkillBloodEffect(SkillInfo skillInfo, DamageFontType fontType)
    {
        if (skillInfo != null && skillInfo.victim != null)
        {
            Blood2DEffect be = null;
            if (damageEffectDic.TryGetValue(skillInfo.victim, out be))
            {
                // A nonzero value shows the number. A value of 0 with absorb above 0 shows "0" as
                // absorbed, and a value of 0 with no absorb shows nothing.
                if (skillInfo.value != 0)
                {
                    BattleUITools.Instance.BloodEffect(skillInfo.value.ToString(), skillInfo.isImmune, true, false, skillInfo.skill.DamageFreq, skillInfo.skill.DamageStep, skillInfo.victim, be, fontType);
                }
                else if (skillInfo.absorb > 0)
                {
                    BattleUITools.Instance.BloodEffect("0", skillInfo.isImmune, true, true, skillInfo.skill.DamageFreq, skillInfo.skill.DamageStep, skillInfo.victim, be, fontType);
                }
            }

            SetBlood(skillInfo.victim);
            // The kill voice line here needs a non-null attacker with a card, and aircraft victims
            // are not excluded.
            if (skillInfo.victim.TeamID == 1 && skillInfo.victim.CurrentHp <= 0 && skillInfo.attacker != null)
            {
                BattleShipCard bs = null;
                if (shipControllerDic.TryGetValue(skillInfo.attacker.InstanceID, out bs))
                {
                    ShipFigureConfig scc = DataCenter.Instance.GetConfigData<ShipFigureConfig>(skillInfo.attacker.FigureID);
                    LineVoiceInfo lvi = LineVoiceInfo.Instance.GetLineVoiceInfo(scc.kill, bs.card_diban1.transform.parent.gameObject, false, false);
                    EventCenter.Instance.SendEvent(EnumEventType.PlayVoiceLines, lvi);
                }
            }
            int index;
            if (bossIndexDic.TryGetValue(skillInfo.victim, out index) && skillInfo.victim.IsBoss)
            {
                SetBossBlood(skillInfo.victim, skillInfo.value, index);
            }
        }
        else
        {
            // A null SkillInfo or victim only logs; no bar or boss update happens.
            UDebug.Log("skill target is not exist!");
        }
    }

    public void SetBlood(IUnitController followObj)
    {

        ShipBlood b = null;
        // Units without a registered bar are ignored.
        if (bloodManageDic.TryGetValue(followObj, out b))
        {
            float value = 0;
            // HP is turned into a fraction. For example, 300 of 1200 gives 0.25, while negative HP
            // or int.MaxValue gives 0.
            if (followObj.CurrentHp >= 0 && followObj.CurrentHp != int.MaxValue)
            {
                value = followObj.CurrentHp / (float)followObj.MaxHp;
            }
            else
            {
                value = 0;
            }

            // The loss effect comes back only while HP is above zero and the bar has not been
            // marked retreated or dead by DoWithZeroBloodEvent.
            if (value != 0 && !b.loseBloodEffect.transform.parent.gameObject.activeInHierarchy && !b.isRetreateOrDead)
            {
                b.loseBloodEffect.transform.parent.gameObject.SetActive(true);
            }
            // Buildings use the slider and a level label (translation 11014123); ships use the
            // fill image and clear the aircraft count text.
            if (followObj is BuildingUnitController)
            {
                b.slider.value = value;
                b.buildingName.text = followObj.WarshipName;
                BuildingUnitController build = followObj as BuildingUnitController;
                TranslationConfig tc = DataCenter.Instance.GetConfigData<TranslationConfig>(11014123);
                tc.SetText(b.buildingLevel, build.GetProfile().Level);
            }
            else
            {
                b.name.text = followObj.WarshipName;
                b.airplane_number.text = string.Empty;
                b.blood.fillAmount = value;
            }

            // Team 0 ships copy the same fraction onto their card icon.
            if (followObj.TeamID == 0 && followObj is ShipController)
            {
                BattleShipCard bs = null;
                if (shipControllerDic.TryGetValue(followObj.InstanceID, out bs))
                {
                    SetCardBlood(bs.iconBlood, value);
                }
            }
        }
    }

    public void DoWithZeroBloodEvent(IUnitController followObj)
    {
        ShipBlood b = null;
        BattleShipCard bs = null;
        // Units without a bar are ignored entirely, including the camera shake.
        if (bloodManageDic.TryGetValue(followObj, out b))
        {
            b.loseBloodEffect.transform.parent.gameObject.SetActive(false);
            // The flag stops SetBlood from turning the loss effect back on.
            b.isRetreateOrDead = true;

            if (followObj is ShipController)
            {
                PlayDeadTipsInfo(followObj);
                // If the unit was the selected card, it is deselected.
                if (currentSelectCard != null && currentSelectCard.Equals(followObj))
                {
                    SelectOrCancelShip(followObj, false);
                }

                if (shipControllerDic.TryGetValue(followObj.InstanceID, out bs))
                {
                    // A card with zero HP plays "dead_pvp" and hides its skill indicators. A unit
                    // that still has HP, such as one that retreated, has its whole card container
                    // hidden instead.
                    if (followObj.CurrentHp <= 0)
                    {
                        bs.ani.Play("dead_pvp", -1, 0);
                        bs.fullskill_effect.SetActive(false);
                        bs.skilldot.gameObject.SetActive(false);
                        bs.time_count.SetActive(false);

                    }
                    else
                    {
                        bs.CardObj.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            // The camera shakes only for units whose HP has reached zero.
            if (followObj.CurrentHp <= 0)
            {
                CameraController.Instance.ShakeCamera();
            }
        }
    }

    public void SetBossBlood(IUnitController unit, int bossIndx)
    {
        // This overload passes zero damage.
        SetBossBlood(unit, 0, bossIndx);
    }
}
