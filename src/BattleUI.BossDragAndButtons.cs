/*
 * Runs the battle screen's enemy ship markers, the boss arrival sequence, card pressing and
 * dragging, the selected ship's horizon ring, and the bottom button handlers. Markers are kept in
 * enemyShipMarkingList and enemyShipMarkingDic and are removed only after their exit animation
 * ends. The boss sequence has an order: AddBoss pauses battle logic, freezes input and saves the
 * camera target; BossWarnAnimationEnd plays the debut, and the debut's completion callback ends in
 * BossBorthAnimationEnd, which restores the camera and resumes. Dragging a card works in steps:
 * OnDragStart stores the card's group in curDragParent, and OnDrag and OnDragEnd read it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Summoner;
using NetProto;
using NetProto.Api;
using Game.Config;
using Game.Battle;
using Game.Event;
using Game.UI;
using Manager;

public partial class BattleUI : UIBase<BattleUI> 
{
    /// <summary>
    /// Only ShipController units get a marker. It is a pooled object placed under markingGrid and
    /// named after the unit's ConfigID. The unit is recorded in both the list and the dictionary,
    /// so UpdateShipMarking can find its marker later.
    /// </summary>
    private void InitEnemyShipMarking(Game.Battle.IUnitController unitShip)
    {
        if (unitShip is ShipController)
        {
            GameObject itemObj = AssetManager.LoadGameObjectPooledSync("shipConditonitem");
            itemObj.transform.SetParent(markingGrid.transform);
            itemObj.transform.localRotation = new Quaternion(0, 0, 0, 0);
            itemObj.transform.localScale = Vector3.one;
            itemObj.name = unitShip.ConfigID.ToString();
            // An object that is already listed is not added again, and in that case the dictionary
            // entry for this unit is not written either.
            if (!enemyShipMarkingList.Contains(itemObj))
            {
                enemyShipMarkingList.Add(itemObj);
                enemyShipMarkingDic[unitShip] = itemObj;
            }

            // Only the first 15 markers are shown. For example, the 16th ship raises Count to 16,
            // which is more than 15, so its marker is hidden along with its inner image. Markers 1
            // to 15 play their entry animation instead.
            if (enemyShipMarkingList.Count > 15)
            {
                itemObj.SetActive(false);

                itemObj.transform.Find("img/img2").gameObject.SetActive(false);
            }
            else
            {
                itemObj.transform.Find("img").GetComponent<Animation>().Play("bossmarking_a");
            }
        }
    }
    
    /// <summary>
    /// Every marker under markingGrid is renamed back to the asset name it was loaded under,
    /// because InitEnemyShipMarking renamed it to a ConfigID. It is then handed to
    /// AssetManager.DeleteAsset. The marker list and dictionary are not cleared here.
    /// </summary>
    private void StoreShipMarking()
    {
        if (markingGrid != null)
        {
            for (int i = 0; i < markingGrid.transform.childCount; i++)
            {
                markingGrid.transform.GetChild(i).gameObject.name = "shipConditonitem";
                AssetManager.DeleteAsset(markingGrid.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Called for a unit whose state changed. A marker is only retired when its unit's HP is 0 or
    /// below; living units keep their marker. The marker stays in enemyShipMarkingList until the
    /// exit animation finishes, so InitEnemyShipMarking's count of 15 still includes markers that
    /// are animating out.
    /// </summary>
    private void UpdateShipMarking(Game.Battle.IUnitController unitShip)
    {
        if (secondShipMarkingList.Contains(unitShip))
        {
            secondShipMarkingList.Remove(unitShip);
        }

        if (enemyShipMarkingList.Count > 0)
        {
            if (unitShip is ShipController)
            {
                GameObject deadShipMarking = null;
                enemyShipMarkingDic.TryGetValue(unitShip, out deadShipMarking);
                if (deadShipMarking)
                {
                    Image imgObj = deadShipMarking.transform.Find("img").GetComponent<Image>();
                    //播放回收动画并从敌方船只标记列表中清除
                    if (unitShip.CurrentHp <= 0)
                    {
                        imgObj.GetComponent<Animation>().Play("bossmarking_b");
                        // This assignment replaces any earlier completion callback on the same
                        // image. The cleanup and RefshEnemyTitle run only after "bossmarking_b"
                        // ends.
                        imgObj.GetComponent<AnimationCallUI>().onItemPlayAnimationComplete = (itemObj =>
                        {
                            enemyShipMarkingList.Remove(deadShipMarking);
                            enemyShipMarkingDic.Remove(unitShip);
                            AssetManager.DeleteAsset(deadShipMarking);
                            RefshEnemyTitle();
                        });   
                    }
                }
            }
        }
    }
    #region BOSS出场

    //boss出现
    public void AddBoss(IUnitController boss) 
    {
        // index is the number of bosses already registered. Only two are accepted, as index 0 and
        // index 1; a third boss, or one already registered, is ignored entirely. The bar key is
        // built from the index: the second boss gets index 1, which gives "blood0" + 2 =
        // "blood02".
        int index = bossIndexDic.Count;
        if (!bossIndexDic.ContainsKey(boss)&& index < 2)
        {
            MusicConfig musicConfig = DataCenter.Instance.GetConfigData<MusicConfig>(1006);
            MusicInfo info = MusicInfo.Instance.GetMusicInfo(musicConfig.name);
            EventCenter.Instance.SendEvent(EnumEventType.PlayBGM, info, 0f);

            bossIndexDic.Add(boss, index);
            uiNodeDic["blood0" + (index + 1)].SetActive(true);
            // The HP bar is initialised with the boss's MaxHp each time a boss is accepted.
            uiNodeDic["blood0" + (index + 1)].GetComponent<UIHpbar>().Init(boss.MaxHp);
            TranslationConfig config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014048); //boss
            TranslationConfig config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014049);
            int barNumber = index + 1;
            Text bossName = uiNodeDic["blood0" + barNumber].transform.Find("name_boss").GetComponent<Text>();
            // Bar 1 and bar 2 each use their own translation template around the boss's
            // WarshipName.
            if (barNumber == 1)
            {
                config1.SetText(bossName, boss.WarshipName);
            }
            else if (barNumber == 2)
            {
                config2.SetText(bossName, boss.WarshipName);
            }

            // ClickView is called when firstPerson is set, before the warning UI is shown.
            if (firstPerson)
            {
                ClickView();
            }

            BossWarn.transform.parent.gameObject.SetActive(true);

            // cameraFollowBoss holds the most recently added boss. InitPotShip reads its FigureID,
            // and BossBorthAnimationEnd compares the camera target against its transform.
            cameraFollowBoss = boss;

            NewVersionVoiceInfo ameVideoInfo = NewVersionVoiceInfo.Instance.GetNewVersionVoiceInfo(EnumUIVoice.PVEBossWarningVoice);
            EventCenter.Instance.SendEvent(EnumEventType.NewVersionVoice, ameVideoInfo);

            // The marker grid's parent is placed lower when a second HP bar is showing: y = -127
            // with one boss and -150 with two.
            if (bossIndexDic.Count == 1) 
            {
                markingGrid.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(21.1f, -127, 0);
            }
            else
            {
                markingGrid.transform.parent.GetComponent<RectTransform>().anchoredPosition = new Vector3(21.1f, -150, 0);
            }

            // If the warning is already playing, for example when a second boss arrives during the
            // first one's warning, the UI hiding, animation and input freeze are skipped. The bar,
            // music, camera and pause steps above and below still apply.
            if (!BossWarn.isPlaying)
            {
                HideAirWar();
                uiNodeDic["fankui1_group"].SetActive(false);
                uiNodeDic["fankui2_group"].SetActive(false);
                ControlPlayAllAnimation(true);
                ControlPartUIActive(true);
                BossWarn.Play("boss_warn_zong");
                markingGrid.transform.parent.gameObject.SetActive(false);
                EventCenter.Instance.SendEvent(EnumEventType.FreezeBattleInput, true);
            }

            // The current focus is saved before the camera moves to the boss, so
            // BossBorthAnimationEnd can return to it.
            curSelectTarget = CameraController.Instance.FocusTarget;

            CameraController.Instance.FocusTarget = boss.UnitTransform;

            // Logic stays paused until BossBorthAnimationEnd sets this back to false.
            BattleTool.Controller.PauseLogic = true;
        }
    }

    //BOSS一闪而过动画结束
    public void BossWarnAnimationEnd()
    {
        // Shows the debut root, reactivates each unit in bossShipList and fills in the portraits
        // through InitPotShip. It then plays the camera and ship animations. Both callbacks are
        // set before Play is called. The middle callback starts the screen particle effect. The
        // completion callback restores the UI hidden in AddBoss, shows the marker grid, starts the
        // delayed marker load and then calls BossBorthAnimationEnd, which resumes the battle.
        BossDebut.SetActive(true);

        if(bossShipList.Count > 0)
        {
            foreach (var item in bossShipList)
            {
                item.UnitTransform.gameObject.SetActive(true);
            }
        }

        InitPotShip();
        GameObject animObj = BossDebut.transform.Find("BossDebutCamera").gameObject;  //BOSS出场动画 
        AnimationCallUI anim1 = animObj.GetComponent<AnimationCallUI>();
        anim1.onItemPlayAnimationComplete = (itemObj =>
        {
            ControlPlayAllAnimation(false);
            ShowAirNum();
            ShowAirWar();
            ControlPartUIActive(false);
            BossDebut.SetActive(false);
            markingGrid.transform.parent.gameObject.SetActive(true);
            AddCoroutine(CoroutineManager.Instance.StartCoroutine(DelayLoadEnemyShipMarking()));
            BossBorthAnimationEnd();
        });

        anim1.onItemPlayAnimationMiddle = (itemObj =>
        {
            uiNodeDic["shuaping_R"].SetActive(true); //铠镜开屏特效
            uiNodeDic["shuaping_R"].GetComponent<ParticleSystem>().Play();
        });

        Animation animCamera = animObj.GetComponent<Animation>();
        animCamera.Play();

        GameObject shipObj = BossDebut.transform.Find("Ship").gameObject; //boss图片动画
        Animation ship = shipObj.GetComponent<Animation>();
        ship.Play();
    }

    /// <summary>
    /// LoadEnemyShip receives the current boss count. The figure config used here comes from
    /// cameraFollowBoss, so when there are two bosses only the latest one's portrait and name are
    /// shown.
    /// </summary>
    public void InitPotShip()  //血条和boss头像更换
    {
        UDebug.LogWarning("InitPotShipInitPotShipInitPotShipInitPotShip");
        LoadEnemyShip(BossDebut_Boss, BossDebut_Enemy, bossIndexDic.Count);
        ShipFigureConfig shipfigure = DataCenter.Instance.GetConfigData<ShipFigureConfig>(cameraFollowBoss.FigureID);  //数据库

        // An empty value and the literal text "null" both count as "no boss figure", and in either
        // case the name and dialog panel are hidden.
        if (shipfigure.bossFigure != "null" && !string.IsNullOrEmpty(shipfigure.bossFigure))   //是不是存在boss
        {
            UnityEngine.Debug.Log(1111);
            Sprite bossImage = AssetManager.LoadSpriteSync(shipfigure.bossFigure);
            // The same sprite goes into three shadow images, each resized to its native size.
            bossShadow0.sprite = bossImage;
            bossShadow0.SetNativeSize();
            bossShadow1.sprite = bossImage;
            bossShadow1.SetNativeSize();
            bossShadow2.sprite = bossImage;
            bossShadow2.SetNativeSize();
            string shipName = DataCenter.Instance.GetConfigData<TranslationConfig>(shipfigure.shipName).text;
            TranslationConfig config = DataCenter.Instance.GetConfigData<TranslationConfig>(11014062);
            //Mask_Panel/Mask/bossName/Text
            Text txt = bossName.transform.Find("Text").GetComponent<Text>();
            // Three layered texts receive the same ship name through three different translation
            // templates.
            config.SetText(txt, shipName);
            TranslationConfig config1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014063);
            //Mask_Panel/Mask/bossName/Text/Text2
            Text txt1 = bossName.transform.Find("Text/Text2").GetComponent<Text>();
            config1.SetText(txt1, shipName);
            TranslationConfig config2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014064);
            //Mask_Panel/Mask/bossName/Text/Text3
            Text txt2 = bossName.transform.Find("Text/Text3").GetComponent<Text>();
            config2.SetText(txt2, shipName);

            //boss进场人物对话
            bool isReturn = false;
            TranslationConfig config3 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014065);
            //Mask_Panel/Mask/bossName/renSkeleton/duihuakuang/Text_chuji
            Text txt3 = bossName.transform.Find("renSkeleton/duihuakuang/Text_chuji").GetComponent<Text>();
            // The dialog line is chosen from the current level point by
            // BattleUITools.GetBossLines.
            config3.SetText(txt3, BattleUITools.Instance.GetBossLines(controller.GetCurrentLevelPoint(), out isReturn));

            //Mask_Panel/Mask/bossName
            bossName.gameObject.SetActive(true); //boss进场名字和人物人物特效 
            bossName.Play();
        }
        else
        {
            //Mask_Panel/Mask/bossName
            bossName.gameObject.SetActive(false);
        }
    }

    //BOSS出场动画结束
    public void BossBorthAnimationEnd()
    {
        // The camera is only restored if it is still on the boss; a target picked during the debut
        // is kept. Targets are tried in this order: the focus saved in AddBoss, then the selected
        // card's unit, then the first enemy. If none of these applies, the camera stays on the
        // boss. Input unfreezing and resuming logic happen in every case and undo AddBoss.
        Transform lastTarget = CameraController.Instance.FocusTarget;
        if (lastTarget == cameraFollowBoss.UnitTransform)
        {
            if(curSelectTarget != null)
            {
                CameraController.Instance.FocusTarget = curSelectTarget;
            }
            else if (currentSelectCard != null)
            {
                CameraController.Instance.FocusTarget = currentSelectCard.UnitTransform;
            }
            else if(controller.GetEnemyList().Count > 0)
            {
                CameraController.Instance.FocusTarget = controller.GetEnemyList()[0].UnitTransform;
            }
        }
        EventCenter.Instance.SendEvent(EnumEventType.FreezeBattleInput, false);       
        BattleTool.Controller.PauseLogic = false;
    }
#endregion

    #region 拖拽战船
    /// <summary>
    /// Only presses on "card_diban1" count. The card's grandparent name is parsed as a 1-based
    /// index, so a grandparent named "3" maps to cardGroupList[2]. Convert.ToInt32 throws if that
    /// name is not numeric. A card whose ship is on the field toggles selection, where isSelect is
    /// the opposite of the current visibility of the choose marker. A card not yet deployed goes to
    /// OnClickLoadingzhezhao.
    /// </summary>
    public void SetSelfStatusDown(PointerEventData data)
    {
        GameObject gos = data.pointerPress;
        if (gos != null && gos.name == "card_diban1")
        {
            string name = gos.transform.parent.parent.gameObject.name;
            int index = Convert.ToInt32(name);
            if (cardGroupList[index - 1].isBorn)
            {
                SelectShipEvent(gos, !cardGroupList[index - 1].choose.gameObject.activeInHierarchy);
            }
            else
            {
                OnClickLoadingzhezhao(index);
            }
        }
        else
        { 
            UDebug.Log("gos is null");
        }

    }

    public void SelectShipEvent(GameObject obj, bool isSelect)
    {
        if (obj != null && obj.name == "card_diban1")
        {
            string name = obj.transform.parent.parent.gameObject.name;
            int index = Convert.ToInt32(name);

            // Dead ships skip both branches. Selecting shows the horizon ring and notifies the
            // controller. Deselecting hides the ring, cancels in the controller and hides the
            // choose marker.
            if ((cardGroupList[index - 1].cardData.CurrentHp > 0 && isSelect != false))
            {
                ShowShipHorizon(cardGroupList[index - 1].cardData);
                controller.OnSelectShip(cardGroupList[index - 1].cardData);
            }
            else if (cardGroupList[index - 1].cardData.CurrentHp > 0 && isSelect == false)
            {
                HideShipHorzion(cardGroupList[index - 1].cardData);
                controller.OnCancelSelectShip(cardGroupList[index - 1].cardData);
                SelectOrCancelShip(cardGroupList[index - 1].cardData, false);
                
            } 

            ISkill skill = (cardGroupList[index - 1].cardData as ShipController).ActiveSkill;
            // This runs for dead ships too. If the ship has an active skill, the card flips with
            // "fanka" and the full-skill effect is hidden. When the flip ends, "fullCD" and the
            // effect come back only if the ship is still alive.
            if (skill != null)
            {
                AnimationCallUI anim = cardGroupList[index - 1].ani.GetComponent<AnimationCallUI>();
                anim.onItemPlayAnimationComplete = (itemObj =>
                {
                    if (cardGroupList[index - 1].cardData.CurrentHp > 0)
                    {
                        cardGroupList[index - 1].ani.Play("fullCD", -1, 0);
                        cardGroupList[index - 1].fullskill_effect.SetActive(true);
                    }
                });
                cardGroupList[index - 1].ani.Play("fanka", -1, 0);
                cardGroupList[index - 1].fullskill_effect.SetActive(false);
            }
        }
        else
        {
            UDebug.Log("go is null");
        }
    }

    /// <summary>
    /// Acts only when this ship is the one carrying the ring; for any other ship it does nothing.
    /// The death handler is removed and the ring is detached and hidden.
    /// </summary>
    private void HideShipHorzion(IUnitController cardData)
    {
        UnitControllerBase ship = (UnitControllerBase)cardData;
        if (_lastSelfShip == ship)
        {
            _lastSelfShip.onDeath -= OnShipDeath;
            _lastSelfShip = null;
            if (_horizonObj != null)
            {
                if (_horizonObj.transform.parent != null)
                {
                    _horizonObj.transform.SetParent(null);
                }
                _horizonObj.SetActive(false);
            }
        }
    }
    /// <summary>
    /// A single ring object is shared and follows whichever ship is selected. When the selection
    /// switches to a different ship, the previous ship's death handler is removed. The ring is
    /// loaded on first use and re-parented on later uses.
    /// </summary>
    private void ShowShipHorizon(IUnitController cardData)
    {
        UnitControllerBase ship = (UnitControllerBase)cardData;
        if (_lastSelfShip == null)
        {
            _lastSelfShip = ship;
        }

        if (_lastSelfShip != ship)
        {
            _lastSelfShip.onDeath -= OnShipDeath;
            _lastSelfShip = ship;
        }

        ship.onDeath += OnShipDeath;
        if (_horizonObj == null)
        {
            _horizonObj = AssetManager.LoadGameObjectSync("FX_round_attack_jianzhu_03");
            _horizonObj.transform.SetParent(ship.UnitTransform);
            _horizonObj.transform.localPosition = Vector3.zero;
        }
        else
        {
            if (_horizonObj.transform.parent != null)
            {
                _horizonObj.transform.SetParent(null);
            }
            _horizonObj.transform.SetParent(ship.UnitTransform);
            // localPosition is reset after re-parenting so the ring is centred on the new ship.
            _horizonObj.transform.localPosition = Vector3.zero;

            if (!_horizonObj.activeSelf)
            {
                _horizonObj.SetActive(true);
            }
        }

        if (_horizonObj != null)
        {
            FanShapeArea area = _horizonObj.GetComponentInChildren<FanShapeArea>();
            if (area != null)
            {
                // The visible band is the outer 10 units of the horizon. For example, Horizon 25
                // gives inner 15 and visible 25, while Horizon 8 gives inner 0, so the area is
                // filled from the centre.
                area.InnerDistance = ship.Horizon > 10 ? (ship.Horizon - 10) : 0;
                area.VisibleDistance = ship.Horizon;
                area.GetComponent<MeshRenderer>().material.SetColor("_TintColor", new Color(0.20f, 0.6352941f, 1f, 0.5019608f));
            }
        }
    }
    /// <summary>
    /// When the ship carrying the ring dies, the handler unsubscribes itself and hides the ring.
    /// The next ShowShipHorizon call re-parents and reactivates it.
    /// </summary>
    private void OnShipDeath(IUnitController obj)
    {
        ((UnitControllerBase)obj).onDeath -= OnShipDeath;
        if (_horizonObj != null)
        {
            if (_horizonObj.transform.parent != null)
            {
                _horizonObj.transform.SetParent(null);
            }
            _horizonObj.SetActive(false);
        }
    }

    private bool IsDragShipBattle
    {
        get
        {
            // ARENA and SIMULATIONDRAG always count as drag battles. Any other type counts only
            // when the level config is PutShip, PutShipElite or PutShipBoss, and it is false when
            // there is no level config.
            switch (battleType)
            {
                case EnumBattleType.ARENA:
                case EnumBattleType.SIMULATIONDRAG:
                    return true;
                default:
                    if (mLevelConfig != null)
                    {
                        if (mLevelConfig.BattleType == EnumPointBattleType.PutShip || mLevelConfig.BattleType == EnumPointBattleType.PutShipElite ||
                            mLevelConfig.BattleType == EnumPointBattleType.PutShipBoss)
                        {
                            return true;
                        }
                    }
                    return false;
            }
        }
    }

    private void OnClickLoadingzhezhao(int index)
    {
        // Outside drag battles, pressing a card that is not yet deployed does nothing.
        if(!IsDragShipBattle)
        {
            return;
        }

        cardGroupList[index - 1].ani.Play("fanka", -1, 0);
    }
    private void OnDragStart(PointerEventData data)
    {
        // During auto battle or PVP replay, a drag starts nothing, and curDragParent is cleared
        // so OnDrag and OnDragEnd do nothing.
        if(BattleController.AutoBattle || battleType == EnumBattleType.PVP_Replay)
        {
            curDragParent = null;
            return;
        }

        // The grandparent of the dragged object is the card group, and its name is the 1-based
        // card index. Storing it in curDragParent lets OnDrag and OnDragEnd act on the same card
        // even if the pointer leaves it.
        GameObject go = data.pointerDrag;
        curDragParent = go.transform.parent.parent;
        string name = go.transform.parent.parent.gameObject.name;
        isFinishDarg = false;
        int index = Convert.ToInt32(name);
        // Dragging a card that is already on the field uses its active skill immediately if the
        // skill is loaded, and nothing is deployed.
        if (cardGroupList[index - 1].isBorn )
        {
            ISkill skill = ((ShipController)cardGroupList[index - 1].cardData).ActiveSkill;
            if (skill != null)
            {
                if (skill.IsLoaded)
                {
                    controller.UseSkill(skill); 
                }
            }
        }
        else
        {
            // The start point is stored in viewport coordinates so it can be compared with the end
            // point in OnDragEnd in the same space.
            starPos = UIManager.Instance.UICamera.WorldToViewportPoint(cardGroupList[index - 1].CardObj.transform.position);

            if (!anim_touchuanhou.gameObject.activeInHierarchy)
                anim_touchuanhou.gameObject.SetActive(true);

            // The drag indicator is shown, stopped and rescaled to one, so a previous drop
            // animation does not carry over into this drag.
            if (anim_touchuanhou.isPlaying)
                anim_touchuanhou.Stop();

            for (int i = 0; i < anim_touchuanhouTans.Length; i++)
                anim_touchuanhouTans[i].localScale = Vector3.one;

            cardGroupList[index - 1].ani.Rebind();
            cardGroupList[index - 1].ani.Play("Pressed", -1, 0);
        }
    }

    /// <summary>
    /// Only cards not yet deployed move the indicator. It follows the pointer's world position at z
    /// 0.
    /// </summary>
    private void OnDrag(PointerEventData data)
    {
        if (!IsDragShipBattle || curDragParent == null)
        {
            return;
        }
        int index = Convert.ToInt32(curDragParent.name);
        if (!cardGroupList[index - 1].isBorn )
        {
            Vector3 pos = UIManager.Instance.UICamera.ScreenToWorldPoint(data.position);
            anim_touchuanhou.transform.position = new Vector3(pos.x, pos.y, 0);
        }
    }

    /// <summary>
    /// For a card not yet deployed, the drop plays the indicator animation and the indicator hides
    /// itself when that animation finishes. The card's press animation is also released. For a card
    /// already on the field, the skill was tried at drag start, so here only an AP tip is shown
    /// when AP is below the skill's cost.
    /// </summary>
    private void OnDragEnd(PointerEventData data)
    {
        if (!IsDragShipBattle || curDragParent == null)
        {
            return;
        }
        int index = Convert.ToInt32(curDragParent.name);
        if (!cardGroupList[index - 1].isBorn )
        {
            Vector3 endPos = UIManager.Instance.UICamera.WorldToViewportPoint(anim_touchuanhou.transform.position);

            anim_touchuanhou.Play();

            anim_touchuanhouCallUI.onItemPlayAnimationComplete = (itemObj =>
            {
                anim_touchuanhou.gameObject.SetActive(false);
            });

            isFinishDarg = true;
           
            cardGroupList[index - 1].ani.Play("battleUI_cardNoPress", -1, 0);
            // The distance is in viewport units, as a fraction of the screen. For example, a start
            // of (0.2, 0.1) and an end of (0.5, 0.5) give 0.5. Anything shorter than
            // ConstThrowRadius cancels the drop and spends no AP.
            float dis = Vector3.Distance(starPos, endPos);
            float needDis = DataCenter.Instance.GetConfigData<ConstConfig>("ConstThrowRadius").value;
            if (dis < needDis)
            {               
                return;
            }

            // When AP covers the cost, the ship is spawned, the air state switches to Battle,
            // aircraft are recounted, and the card flips. Otherwise tip type 2 shows the cost.
            if (BattleController.CurrentAP >= cardGroupList[index - 1].profile.Cost)
            {
                controller.SpawnPlayerShip(cardGroupList[index - 1].profile);
                AirState = BattleAirState.Battle; //舰载机 
                controller.GetAllAircraftNumber();

                cardGroupList[index - 1].ani.Play("fanka", -1, 0);
                EventCenter.Instance.SendEvent(EnumEventType.RefreshPlanesNumber);
            }
            else
            {
                ShowTouChuanTips(2, cardGroupList[index - 1].profile.Cost);
            }
        }
        else if (BattleController.CurrentAP < cardGroupList[index - 1].profile.ActiveSkill.Cost)
        {
            ShowTouChuanTips(1, cardGroupList[index - 1].profile.ActiveSkill.Cost);
        }
    }

    /// <summary>
    /// The previously selected card's marker is hidden first. The new card must be in
    /// shipControllerDic, because the indexer throws for an InstanceID that is not present. The
    /// portrait is taken from the controller behind the card's active skill.
    /// </summary>
    public void SetSelfFormationStatus(IUnitController unit)
    {
        if(currentSelectCard != null && shipControllerDic.ContainsKey(currentSelectCard.InstanceID))
        {
            shipControllerDic[currentSelectCard.InstanceID].choose.gameObject.SetActive(false);
            ResetAnim(uiNodeDic["view"], "battleUI_view");
        }

        BattleShipCard card = shipControllerDic[unit.InstanceID];
        
        ShipController ship = card.cardData.ActiveSkill.Controller as ShipController;
        uiNodeDic["role"].GetComponent<Image>().sprite = BattleUITools.Instance.GetShipIcon(ship.SkinIconMax);
        currentSelectCard = card.cardData;
        SelectOrCancelShip(currentSelectCard, true);        
    }
    #endregion

    #region 底部左侧按钮事件

    public void BackReplayBtn(PointerEventData data)
    {
        // Like the other bottom buttons, this does nothing while isFreezeBtn is set.
        if(isFreezeBtn)
        {
            return;
        }
        controller.BattleEnd(false);
    }

    public void retreatBtn(PointerEventData data)
    {
        if (isFreezeBtn)
        {
            return;
        }
        // Unless guides are skipped, retreat stays locked until GuideNode reaches 33. BeSureBtn is
        // passed to the dialog as its last callback.
        if(!Setting.SkipGuide && Singleton<UserManager>.Instance.GuideNode < 33)
        {
            return;
        }
        string tips = DataCenter.Instance.GetConfigData<TextConfig>(1812).text;
        string desc = DataCenter.Instance.GetConfigData<TextConfig>(1177).text;
        string leftBtn = DataCenter.Instance.GetConfigData<TextConfig>(1178).text;
        ToolTipBoxUI.Instance.Show(EnumContentTipsType.BigChara, EnumBtnTipsType.TwoBtn, tips, null, leftBtn, desc,  null,BeSureBtn);
    }
    public void BeSureBtn()
    {
        // The current card is deselected before retreating, but only if it is still registered in
        // shipControllerDic.
        if (currentSelectCard != null && shipControllerDic.ContainsKey(currentSelectCard.InstanceID))
        {
            this.SelectOrCancelShip(currentSelectCard, false);
        }
        controller.RetreatShip();
    }

    #endregion

    #region 底部中间按钮事件
    /// <summary>
    /// The choose marker and the view animation follow choose whenever a ship is given. The role
    /// image and curSelectState change only outside drag battles, and curSelectState is updated
    /// even when ship is null.
    /// </summary>
    private void SelectOrCancelShip(IUnitController ship, bool choose)
    {
        if(ship != null)
        {
            shipControllerDic[ship.InstanceID].choose.gameObject.SetActive(choose);
            if (!IsDragShipBattle)
            {
                uiNodeDic["role"].SetActive(choose);
            }

            if (choose)
            {
                uiNodeDic["view"].GetComponent<Animation>().Play();
            }
            else
            {
                ResetAnim(uiNodeDic["view"], "battleUI_view");
            }
        }

        if (!IsDragShipBattle)
        {
            curSelectState = choose;
        }
    } 

    private void AutoBattle(PointerEventData data)
    {
        if (isFreezeBtn)
        {
            return;
        }
        // tacticsAutoModel mirrors the new AutoBattle value.
        BattleController.AutoBattle = !BattleController.AutoBattle;
        tacticsAutoModel = BattleController.AutoBattle;

        SetAutoBattleBtnState(BattleController.AutoBattle);
    }
    private void SetAutoBattleBtnState(bool state)
    { 
        // Exactly one of the two state nodes is visible at a time.
        uiNodeDic["automateState"].SetActive(state);
        uiNodeDic["automateState1"].SetActive(!state);
    }

    private void PauseBtn(PointerEventData data)
    {
        Debug.Log(Singleton<UserManager>.Instance.GuideNode);
        if (isFreezeBtn)
        {
            return;
        }
        // Pause unlocks at GuideNode 31, but the quit callback refuses to leave up to node 34. For
        // example, at node 32 the dialog opens, but quitting shows a tip and resumes the battle.
        if (!Setting.SkipGuide && Singleton<UserManager>.Instance.GuideNode < 31)
        {
            return;
        }
        // Logic is paused before the dialog is shown. The guide-blocked path and the second
        // callback resume it; a successful quit ends the battle without resuming.
        BattleTool.Controller.PauseLogic = true;
        string topTip = DataCenter.Instance.GetConfigData<TextConfig>(1080).text;
        string desc = DataCenter.Instance.GetConfigData<TextConfig>(1804).text;
        if(BattleType == EnumBattleType.ARENA)
        {
            desc = DataCenter.Instance.GetConfigData<TextConfig>(2069).text;
        }
        string leftBtn = DataCenter.Instance.GetConfigData<TextConfig>(1805).text;
        ToolTipBoxUI.Instance.Show(EnumContentTipsType.SmallChara, EnumBtnTipsType.TwoBtn, desc, string.Empty, leftBtn, topTip, () => 
        {
            //跳过新手必胜的战斗
            if (!Setting.SkipGuide && Singleton<UserManager>.Instance.GuideNode <= 34)
            {
                Debug.Log("新手引导的战斗必须胜利不能返回");
                ShowTipsUI.Instance.ShowTips(DataCenter.Instance.GetConfigData<TranslationConfig>(45000).text);
                BattleTool.Controller.PauseLogic = false;
                return;
            }
            // Before the battle ends, PVE sends a request to clear the mission save, and PVP marks
            // the ending as a retreat.
            if (BattleType == EnumBattleType.PVE)
            {
                NetCore.Instance.Send(NetProto.Api.ENetMsgId.clear_mission_save_req);
            }
            else if (this.BattleType == EnumBattleType.PVP)
            {
                PvpBattleEndingController.IsRetreat = true;
            }

            this.controller.BattleEnd(false);
            Singleton<UserManager>.Instance.RechargeBattleGroupHp();

        }, () => { BattleTool.Controller.PauseLogic = false; });
    }

    private void ShowRange(PointerEventData data)
    {
        // Each press flips the range flag, and the button sprite switches between "area1Light" and
        // "area1" to match.
        showRange = !showRange;
        UDebug.Log(string.Format("攻击范围:{0}",showRange));
        string spriteName = string.Empty;
        if (showRange)
        {
            spriteName = "area1Light";
        }
        else
        {
            spriteName = "area1";
        }
        uiNodeDic["showRange"].transform.GetChild(0).GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", spriteName);

        GameEvent e = new GameEvent();
        e.Param = showRange;
    }

    /// <summary>
    /// With show true, only cards whose ship is on the field with profile HP above 0 get their
    /// marker shown, and other cards are left as they are. With false, every marker is hidden and
    /// the view animation is reset. The controller's selection is cancelled with null in both
    /// cases.
    /// </summary>
    private void SetCardChoose(bool show = true)
    {
        foreach (var item in shipControllerDic)
        {
            if (show)
            {
                if (item.Value.isBorn)
                {
                    if (item.Value.profile.CurrentHp > 0)
                    {
                        item.Value.choose.gameObject.SetActive(show); 
                    }
                }
            }
            else
            {
                item.Value.choose.gameObject.SetActive(show);
            }
        }

        if(!show)
        {
            ResetAnim(uiNodeDic["view"], "battleUI_view");
        }
        controller.OnCancelSelectShip(null);
    }

    private void FormationMode(PointerEventData data)
    {
        // This switches the formation: Team becomes the enum value 1 (Single), and Single becomes
        // 0 (Team).
        EnumFormationType type = (EnumFormationType)(controller.FormationType == EnumFormationType.Team ? 1 : 0);
        controller.SetFormationMode(type);
        // The UI is refreshed after the controller has switched, so it reads the new formation.
        this.setFormationModeUI();
    }

    private void setFormationModeUI() {
        // The selected formation decides which tip text and which button sprite are shown; "team1"
        // is used for Team and "team1Light" for the other formation.
        if(controller.FormationType == EnumFormationType.Team){
            string tips1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11015067).text;
            ShowTipsUI.Instance.ShowTips(tips1);
            // In both branches the "qiehuan" tween is restarted and then played, so the switch
            // effect replays on every toggle.
            uiNodeDic["formationModel"].transform.Find("qiehuan").gameObject.SetActive(true);
			uiNodeDic["formationModel"].transform.Find("qiehuan").GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(true);
			uiNodeDic["formationModel"].transform.Find("qiehuan").GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();
            uiNodeDic["formationModel"].transform.GetChild(0).GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", "team1");
        }else{
            string tips2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11015068).text;
            ShowTipsUI.Instance.ShowTips(tips2);
            uiNodeDic["formationModel"].transform.Find("qiehuan").gameObject.SetActive(true);
			uiNodeDic["formationModel"].transform.Find("qiehuan").GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(true);
			uiNodeDic["formationModel"].transform.Find("qiehuan").GetComponent<DG.Tweening.DOTweenAnimation>().DOPlay();
            uiNodeDic["formationModel"].transform.GetChild(0).GetComponent<Image>().sprite = AssetManager.FetchSpriteSync("SP_and_Card", "team1Light");
        }
    }
#endregion

}
