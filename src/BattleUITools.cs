/*
 * Battle HUD helpers, reached through one lazily created shared instance, that format the
 * countdown, place off-screen indicators for units, float damage numbers and play the skill
 * cut-in. Screen positions are projected from the main camera into viewport space and then back
 * out through the UI camera, so markers line up with units on canvases drawn by the UI camera. A
 * pair of cached line objects is moved onto a skill's locked target: CacheObjectList must run
 * first, then SetSkillLockTargetEffect starts the tracking that Update performs through
 * RefreshAnimation, and BackLineAnimation returns both lines to their cached places. UnLoad drops
 * the cached state between battles.
 */
using DG.Tweening;
using Game.Battle;
using Game.Config;
using Game.UI;
using Manager;
using Spine.Unity;
using Summoner;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BattleUITools
{
    /// <summary>
    /// Created on first read of Instance and kept until the process ends; UnLoad resets its fields
    /// but keeps the object.
    /// </summary>
    private static BattleUITools mInstance = null;
    public static BattleUITools Instance
    {
        get
        {
            if (mInstance == null)
                mInstance = new BattleUITools();

            return mInstance;
        }
    }

    /// <summary>
    /// Captures a line object's world position and scale at cache time, so BackLineAnimation can
    /// tween it back to that spot after tracking ends.
    /// </summary>
    private class LineNode
    {
        public Vector3 Pos;
        public Vector3 Scal;
        public Transform Trans;
        public IUnitController Controller;

        public LineNode(GameObject obj)
        {
            Pos = obj.transform.position;
            Scal = obj.transform.localScale;
            Trans = obj.transform;
            Controller = null;
        }
    }

    private GameObject Fxprefab;
    /// <summary>
    /// Gates RefreshAnimation. SetSkillLockTargetEffect sets it, and BackLineAnimation and UnLoad
    /// clear it.
    /// </summary>
    private bool isRefershLine = false;

    /// <summary>
    /// Index 0 tints the clock Image and indices 1 to 5 tint the text digits in PlayDoTween;
    /// indices 1 to 5 hold the same colour.
    /// </summary>
    Color[] timeColor = new Color[]{
        new Color(255/255f, 80 /255f, 40/255f),
        new Color(240 /255f, 60/255f, 30 /255f,255/255f),
        new Color(240 /255f, 60/255f, 30 /255f,255/255f),
        new Color(240 /255f, 60/255f, 30 /255f,255/255f),
        new Color(240 /255f, 60/255f, 30 /255f,255/255f),
        new Color(240 /255f, 60/255f, 30 /255f,255/255f)
    };

    List<LineNode> posList = new List<LineNode>();

    public void UnLoad()
    {
        Fxprefab = null;
        isRefershLine = false;
        posList.Clear();
    }

    /// <summary>
    /// Only drives RefreshAnimation, so the lines follow their target only as often as the owner
    /// calls this method.
    /// </summary>
    public void Update()
    {
        RefreshAnimation();
    }
    public void SetFollow()
    {
        // The level's first spawn point is stored as 2D (x, y) and placed on the ground plane as
        // world (x, 0, y). The camera then follows the spawn's child named "0".
        Transform cam_target = GameObject.Find("PlayerSpawn").transform;
        LevelPointConfig levelPointConfig = DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
        if (cam_target != null && levelPointConfig != null && levelPointConfig.SpawnPoint.Count > 0)
        {
            cam_target.position = new Vector3(levelPointConfig.SpawnPoint[0].x, 0, levelPointConfig.SpawnPoint[0].y);
            CameraController.Instance.SetFollowTarget(cam_target.Find("0"));
        }
    }
    /// <summary>
    /// For example, 754 seconds gives m = 12 and s = 34, shown as digits 1, 2, 3, 4. Hours are
    /// computed but never shown, so 3661 seconds shows as 01:01.
    /// </summary>
    public void SetBattleTime(int seconds)
    {
        long h = seconds / 3600;
        long m = (seconds % 3600) / 60;
        long s = seconds % 60;

        long s1 = 0;
        long s2 = 0;

        s1 = s / 10;
        s2 = s % 10;

        TranslationConfig tali = DataCenter.Instance.GetConfigData<TranslationConfig>(11022038);
        if (tali != null)
        {
            tali.SetText(BattleUI.Instance.GetUIText("min1"), (m / 10).ToString());
            tali.SetText(BattleUI.Instance.GetUIText("min2"), (m % 10).ToString());
            tali.SetText(BattleUI.Instance.GetUIText("sec1"), s1.ToString());
            tali.SetText(BattleUI.Instance.GetUIText("sec2"), s2.ToString());
        }

        // Runs on every call while under ten seconds, so the colours are set again and the
        // countdown tween restarts with each tick.
        if (seconds < 10)
        {
            PlayDoTween();
        }

    }

    public void PlayDoTween()
    {
        // The reset is overwritten straight away for all six nodes; it only matters if a node is
        // missing from timeColor's mapping.
        Instance.ResetTimeColor();
        BattleUI.Instance.GetUINode("sec2").GetComponent<Text>().color = timeColor[5];
        BattleUI.Instance.GetUINode("sec1").GetComponent<Text>().color = timeColor[4];
        BattleUI.Instance.GetUINode("min2").GetComponent<Text>().color = timeColor[2];
        BattleUI.Instance.GetUINode("min1").GetComponent<Text>().color = timeColor[1];
        BattleUI.Instance.GetUINode("Text_:").GetComponent<Text>().color = timeColor[3];
        BattleUI.Instance.GetUINode("time").GetComponent<Image>().color = timeColor[0];

        var dotween = BattleUI.Instance.GetUINode("countdown").GetComponent<DOTweenAnimation>();
        if (dotween != null)
        {
            dotween.DORestart(false);
        }

    }
    public void ResetTimeColor()
    {
        BattleUI.Instance.GetUINode("sec2").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        BattleUI.Instance.GetUINode("sec1").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        BattleUI.Instance.GetUINode("min2").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        BattleUI.Instance.GetUINode("min1").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        BattleUI.Instance.GetUINode("Text_:").GetComponent<Text>().color = new Color(1, 1, 1, 1);
        BattleUI.Instance.GetUINode("time").GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// An empty name returns null without touching the asset manager.
    /// </summary>
    public Sprite GetShipIcon(string name)
    {
        if (name != string.Empty)
            return AssetManager.LoadSpriteSync(name);

        return null;
    }
    public Sprite GetSmallIcon(WarShipProfile profile)
    {
        if (profile != null)
        {
            return AssetManager.LoadSpriteSync(profile.SkinIconMin);
        }
        // A null profile falls back to a fixed placeholder sprite instead of returning null.
        return AssetManager.LoadSpriteSync("icon_c_c_temporary");
    }
    /// <summary>
    /// Returns true as soon as any monster formation in the selected level point has isBoss equal
    /// to 1, and false for an empty list.
    /// </summary>
    public bool CheckIsBossBattle()
    {
        LevelPointConfig levelpoint_config = DataCenter.Instance.GetConfigData<LevelPointConfig>(UserManager.Instance.CurrentSelectPointId);
        for (int i = 0; i < levelpoint_config.MonsterList.Count; i++)
        {
            MonsterFormationConfig _config = DataCenter.Instance.GetConfigData<MonsterFormationConfig>(levelpoint_config.MonsterList[i]);
            if (_config.isBoss == 1)
                return true;
        }
        return false;
    }
    public string GetBossLines(int configId, out bool isHave)
    {
        BattleDialogueConfig _battleDic = DataCenter.Instance.GetConfigData<BattleDialogueConfig>(configId);
        int lineId = 0;
        if (_battleDic != null)
        {
            var ran = new System.Random();
            // System.Random.Next(0, 0) returns 0, so an empty line list gives index 0, fails the
            // bounds check and reports isHave false. lineId then stays 0 for the lookup below.
            int index = ran.Next(0, _battleDic.Lines1IdList.Count);
            if (index < _battleDic.Lines1IdList.Count)
            {
                lineId = _battleDic.Lines1IdList[index];
                isHave = true;
            }
            else
                isHave = false;

            BattleLinesConfig linesConfig = DataCenter.Instance.GetConfigData<BattleLinesConfig>(lineId);
            if (linesConfig != null)
            {
                return linesConfig.lines;
            }
            return string.Empty;
        }
        isHave = false;
        return string.Empty;

    }

    /// <summary>
    /// Only a strictly greater distance replaces the pick. An empty list leaves index 0, fails the
    /// bounds check and gives null; if every target sits at distance 0, the first one is returned.
    /// </summary>
    public void FindMaxDistance(IUnitController self, List<IUnitController> targetList, out IUnitController ship)
    {
        float dis = 0;
        int index = 0;
        for (int i = 0; i < targetList.Count; i++)
        {
            float tempDis = Vector3.Distance(self.Position, targetList[i].Position);
            if (dis < tempDis)
            {
                dis = tempDis;
                index = i;
            }
        }

        if (index < targetList.Count)
            ship = targetList[index];
        else
            ship = null;
    }

    /// <summary>
    /// Off-screen units get a corner marker clamped to the screen edge, with an arrow pointing from
    /// screen centre toward them. On-screen units have the marker parked far away instead of being
    /// hidden.
    /// </summary>
    public void SetShipTipsPosition(BattleUI.ShipTips TipGo, IUnitController go)
    {
        if (TipGo != null)
        {
            Vector3 pos = CameraController.Instance.MainCamera.WorldToViewportPoint(go.Position);
            if (!WarShipShowBlood(go))
            {
                // A viewport z below zero means the unit is behind the main camera, so a team 1
                // ship's health bar is turned off there.
                if (go != null && BattleUI.Instance.GetShipBlood(go) != null && go.TeamID == 1 && go is ShipController && pos.z < 0)
                    BattleUI.Instance.GetShipBlood(go).shipblood.SetActive(false);

                AnimatorStateInfo info = TipGo.conrnerAni.GetCurrentAnimatorStateInfo(0);
                float deviceWidthPercent = CommonFunction.GetDeviceWidthPercent();
                // Clamps to the centred band of the device width. For example, a width percent of
                // 0.9 gives val1 = 0.05, so x outside 0.05 to 0.95 is pulled in to 0.09 or 0.91 on
                // the "Corner" layout.
                float val1 = (1 - deviceWidthPercent) / 2;
                float val3 = val1;
                float val4 = 1 - val1;
                bool ISStandardDevice = info.IsName("Corner");
                if (ISStandardDevice)
                {
                    if (pos.x < val3) pos.x = 0.04f + val1;
                    if (pos.x > val4) pos.x = 0.96f - val1;

                    // A unit behind the camera projects with a mirrored y, so its marker is pinned
                    // to the bottom edge whatever y it reports.
                    if (pos.y < 0 || pos.z < 0) pos.y = 0.05f;
                    if (pos.y > 1) pos.y = 0.95f;
                }
                else
                {
                    if (pos.x < val3) pos.x = 0.01f + val1;
                    if (pos.x > val4) pos.x = 0.99f - val1;

                    if (pos.y < 0 || pos.z < 0) pos.y = 0.01f;
                    if (pos.y > 1) pos.y = 0.99f;
                }

                Camera f = UIManager.Instance.UICamera;
                Vector3 pos2 = f.ViewportToWorldPoint(pos);
                pos2.z = 0;
                TipGo.corner.transform.position = pos2;
                TipGo.corner.SetActive(true);

                Vector3 centry = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                Vector3 pos1 = CameraController.Instance.MainCamera.WorldToScreenPoint(go.Position);
                pos1.z = 0;
                Vector3 dir = pos1 - centry;

                // The direction is measured in screen pixels from the screen centre. The -90 turns
                // the arrow sprite, whose rest direction is taken as up, toward that direction.
                float angle = GetAngle(Vector3.right, dir, true);
                TipGo.jiantou.gameObject.SetActive(true);
                TipGo.jiantou.transform.localRotation = Quaternion.AngleAxis(angle - 90.0f, Vector3.forward);//B显示箭头末指向Boss方向
            }
            else
            {
                if (go != null && BattleUI.Instance.GetShipBlood(go) != null && go.TeamID == 1 && go is ShipController && pos.z > 0)
                    BattleUI.Instance.GetShipBlood(go).shipblood.SetActive(true);
                TipGo.corner.transform.position = new Vector3(100000, 100000, 100000);
            }
        }
    }
    //与y轴角度
    public float GetAngle(Vector3 to, Vector3 from, bool bYAngle)
    {
        // Vector3.Angle is unsigned, 0 to 180. The sign comes from comparing one component: with
        // to = Vector3.right, a direction above centre (from.y > 0) stays positive and one below
        // turns negative.
        float angle = Vector3.Angle(to, from);

        bool bRight = false;

        if (bYAngle)
        {
            bRight = to.y >= from.y;
        }
        else
        {
            bRight = to.z >= from.z;
        }

        angle = bRight ? -angle : angle;
        return angle;
    }

    /// <summary>
    /// Bounds are inclusive and z is not checked, so a unit behind the camera can still count as
    /// visible here. SetShipTipsPosition tests z on its own.
    /// </summary>
    public bool WarShipShowBlood(IUnitController fight_obj)
    {
        Vector3 pos = CameraController.Instance.MainCamera.WorldToViewportPoint(fight_obj.Position);
        if (pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Clamps an off-screen point to just inside the viewport and sets fAngle to the edge it left
    /// by. Later checks overwrite earlier ones, so a point off the left and top gets fAngle 90.
    /// On-screen points leave fAngle unchanged.
    /// </summary>
    public Vector3 ConvertpostionRef(Vector3 pos, ref float fAngle)
    {
        Vector3 bloodHuPos = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 p = CameraController.Instance.MainCamera.WorldToViewportPoint(pos);
        if (p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1)
        {
        }
        else
        {
            if (p.x < 0)
            {
                p.x = 0.01f;
                fAngle = 180.0f;
            }
            if (p.x > 1)
            {
                p.x = 0.99f;
                fAngle = 0;
            }
            if (p.y < 0)
            {
                p.y = 0.01f;
                fAngle = -90.0f;
            }
            if (p.y > 1)
            {
                p.y = 0.99f;
                fAngle = 90.0f;
            }
        }
        bloodHuPos = UIManager.Instance.UICamera.ViewportToWorldPoint(p);
        bloodHuPos.z = 0;
        return bloodHuPos;
    }
    public GameObject AddCardEffect(Transform parent)
    {
        // This local shadows the Fxprefab field, which is left untouched. The pooled effect comes
        // back parented, reset and inactive, ready for the caller to show.
        GameObject Fxprefab = AssetManager.LoadGameObjectPooledSync("FX_UI_Yazhi_01", true);
        Fxprefab.transform.SetParent(parent);
        // Identity keeps the effect aligned with its parent.
        Fxprefab.transform.localRotation = Quaternion.identity;
        Fxprefab.transform.localScale = Vector3.one;
        Fxprefab.transform.localPosition = Vector3.zero;
        Fxprefab.name = "FX_UI_Yazhi_01";
        Fxprefab.SetActive(false);
        return Fxprefab;
    }
    public void DelCardEffect(Transform parent)
    {
        // Gives the object the same name AddCardEffect uses before handing it to
        // AssetManager.DeleteAsset.
        parent.gameObject.name = "FX_UI_Yazhi_01";
        AssetManager.DeleteAsset(parent.gameObject);
    }
    //播放技能动画
    public void PlayUseSkillAnimation(ISkill skill, SkeletonAnimation skillSkeletonRenderer, SkeletonAnimation nameSkeletonRenderer, Animator skills)
    {
        IUnitController unitController = skill.Controller;

        ShipFigureConfig shipFigureConfig = DataCenter.Instance.GetConfigData<ShipFigureConfig>(unitController.FigureID);
        // skipRole is read but never used below.
        int skipRole = PlayerPrefs.GetInt("skipRole");
        int skillAnim = PlayerPrefs.GetInt("skillAnim");//0展示 1 不展示
        // Fewer than two skill paths, or no figure config at all, falls back to BattleUI.PlaySkill
        // with no Spine cut-in.
        if (shipFigureConfig != null && shipFigureConfig.SkillPathList.Count >= 2)
        {
            skillSkeletonRenderer.transform.localPosition = Vector3.zero;
            skillSkeletonRenderer.transform.localScale = new Vector3(150, 150, 1);

            if (skillSkeletonRenderer.skeletonDataAsset != null && skillSkeletonRenderer.skeletonDataAsset.atlasAssets != null)
            {
                // Clears the previously assigned skeleton data before a new asset replaces it, so
                // no stale data is left on it.
                skillSkeletonRenderer.skeletonDataAsset.Clear();
            }

            ShipController shipController = unitController as ShipController;
            // Assumes the caster is a ShipController, because its SpineSkin path supplies the
            // skeleton. A fresh AnimationState is built from the new data before Initialize.
            SkeletonDataAsset skeletonData = (SkeletonDataAsset)AssetManager.LoadScriptableObjectSync(shipController.SpineSkin);
            skillSkeletonRenderer.skeletonDataAsset = skeletonData;
            skillSkeletonRenderer.state = new Spine.AnimationState(skeletonData.GetAnimationStateData());

            if (skillSkeletonRenderer.state.Data.SkeletonData.FindAnimation(shipFigureConfig.skillFigure) != null)
            {
                // The skillAnim preference at 0 plays the skill animation. Any other value leaves
                // no animation name and uses the smaller, offset pose that "idle" and "special2"
                // also get below.
                if (skillAnim == 0)
                {
                    skillSkeletonRenderer.AnimationName = shipFigureConfig.skillFigure;
                }
                else
                {
                    skillSkeletonRenderer.AnimationName = null;
                    skillSkeletonRenderer.transform.localPosition = new Vector3(400f, -200, 0);
                    skillSkeletonRenderer.transform.localScale = new Vector3(90, 90, 1);
                }
            }

            skillSkeletonRenderer.Initialize(true);

            if (shipFigureConfig.skillFigure == "idle" || shipFigureConfig.skillFigure == "special2")
            {
                skillSkeletonRenderer.transform.localPosition = new Vector3(400f, -200, 0);
                skillSkeletonRenderer.transform.localScale = new Vector3(90, 90, 1);
            }

            // Rebind resets the Animator before "skill" is played from normalized time 0 on its
            // default layer, so repeated casts start cleanly.
            skills.Rebind();
            skills.Play("skill", -1, 0);
            // The literal text "null" is how the config says there is no bound effect.
            if (skill.SkillBindFx != "null")
            {
                // An effect already under the animator, found by name, is reused; otherwise it is
                // loaded. Renaming it to the skill's name lets the next cast find it instead of
                // loading another copy.
                Transform skillFx = skills.transform.Find(skill.SkillBindFx);
                if (skillFx != null)
                {
                    Fxprefab = skillFx.gameObject;
                }
                else
                {
                    Fxprefab = AssetManager.LoadGameObjectSync(skill.SkillBindFx);
                }
                // The off-then-on toggle restarts the effect even when it was already active.
                Fxprefab.SetActive(false);
                Fxprefab.SetActive(true);
                Fxprefab.transform.SetParent(skills.transform);
                Fxprefab.transform.localPosition = Vector3.zero;
                Fxprefab.transform.localScale = Vector3.one;
                Fxprefab.name = skill.SkillBindFx;
            }

            LineVoiceInfo v = LineVoiceInfo.Instance.GetLineVoiceInfo(shipFigureConfig.skillText, skillSkeletonRenderer.transform.parent.gameObject);
            Singleton<Game.Event.EventCenter>.Instance.SendEvent(Game.Event.EnumEventType.PlayVoiceLines, v);
        }
        else
        {
            BattleUI.Instance.PlaySkill();
        }
    }
    public bool CheckAnimationIsExist(SkeletonAnimation skeletonAnimation, string loadPath)
    {
        // Side effect: the skeleton currently on skeletonAnimation is cleared even though the
        // asset loaded for the check is never assigned to it.
        if (skeletonAnimation.skeletonDataAsset != null && skeletonAnimation.skeletonDataAsset.atlasAssets != null)
        {
            skeletonAnimation.skeletonDataAsset.Clear();
        }
        SkeletonDataAsset skeletonData = (SkeletonDataAsset)AssetManager.LoadScriptableObjectSync(loadPath);
        try
        {
            // Only an animation named "special" counts. Any exception while building skeleton data
            // is logged and treated as absent.
            if (skeletonData.GetSkeletonData(true).FindAnimation("special") != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception e)
        {
            UDebug.LogError(e);
            return false;
        }
    }
    public void BloodEffect(object strBloodValue, bool isImmune, bool isHit, bool isAbsorb, IUnitController shipControler, Blood2DEffect hudText, DamageFontType type = DamageFontType.NormalFont)
    {
        string _bloodValue = strBloodValue as string;
        Color ss;

        // Precedence is Immune, then Absorb, then Miss, then a plain number. A value of "0" or a
        // non-hit shows Miss, and for plain hits the text is red when the damaged unit is on team
        // 0 and white otherwise.
        if (isImmune)
        {
            _bloodValue = "Immune";
            ss = new Color(255f / 255f, 215f / 255f, 70f / 255f);
        }
        else if (isAbsorb)
        {
            _bloodValue = "Absorb";
            ss = new Color(255f / 255f, 215f / 255f, 70f / 255f);
        }
        else if (_bloodValue == "0" || !isHit)
        {
            _bloodValue = "Miss";
            ss = new Color(255f / 255f, 215f / 255f, 70f / 255f);
        }
        else
        {
            if (shipControler.TeamID == 0)
            {
                ss = new Color(240f / 255f, 60f / 255f, 30f / 255f);
            }
            else
            {
                ss = new Color(255f / 255f, 255f / 255f, 255f / 255f);
            }
        }
        hudText.Add(_bloodValue, ss, 0.8f, type);
    }

    public void BloodEffect(object strBloodValue, bool isImmune, bool isHit, bool isAbsorb, float damageFred, int step, IUnitController shipControler, Blood2DEffect hudText, DamageFontType type = DamageFontType.NormalFont)
    {
        // Splits the total evenly with integer division: 100 over step 3 shows 33 three times, and
        // the remainder is dropped. A step of 0 shows a single "0", which renders as Miss.
        int value = 0;
        if (step != 0)
        {
            value = Convert.ToInt32(strBloodValue) / step;
        }
        BattleUI.Instance.AddCoroutine(Manager.CoroutineManager.Instance.StartCoroutine(DealyShowBloodEffect(value, isImmune, isHit, isAbsorb, damageFred, step, shipControler, hudText, type)));
    }
    /// <summary>
    /// Shows one chunk, waits damageFred seconds, then starts a new coroutine with the lowered
    /// count while the unit still has HP. For step 3 this shows three times; each relaunch is
    /// registered with BattleUI so it can be tracked.
    /// </summary>
    public IEnumerator DealyShowBloodEffect(int strText, bool isImmune, bool isHit, bool isAbsorb, float damageFred, int step, IUnitController shipControler, Blood2DEffect hudText, DamageFontType type = DamageFontType.NormalFont)
    {
        step--;
        BloodEffect(strText.ToString(), isImmune, isHit, isAbsorb, shipControler, hudText, type);

        yield return StaticCoroutine.WaitForSecond(damageFred);

        if (step > 0 && shipControler.CurrentHp > 0)
        {
            BattleUI.Instance.AddCoroutine(Manager.CoroutineManager.Instance.StartCoroutine(DealyShowBloodEffect(strText, isImmune, isHit, isAbsorb, damageFred, step, shipControler, hudText, type)));
        }
    }
    public void CloseSpeedUp(BattleUI.BattleShipCard shipcard)
    {
        // Plays the speed-up buff particle on the given card.
        shipcard.BuffJzz.Play();
    }

    public Vector3 FromMainCameraToUICameraWorldPostion(Vector3 formPostion)
    {
        // Uses Camera.main rather than CameraController's MainCamera, unlike the other conversions
        // here.
        Vector3 point = Camera.main.WorldToViewportPoint(formPostion); // viewportPoint
        return UIManager.Instance.UICamera.ViewportToWorldPoint(point);
    }
    public void CacheObjectList(GameObject left, GameObject right)
    {
        // Index 0 is the left line and index 1 the right line; RefreshAnimation's offsets depend
        // on this order.
        posList.Clear();

        LineNode node = new LineNode(left);
        posList.Add(node);

        LineNode node1 = new LineNode(right);
        posList.Add(node1);

    }
    /// <summary>
    /// Every cached line tracks the same target, and tracking starts on the next RefreshAnimation.
    /// CacheObjectList must have run first or there is nothing to move.
    /// </summary>
    public void SetSkillLockTargetEffect(IUnitController unitControler)
    {
        for (int i = 0; i < posList.Count; i++)
        {
            posList[i].Controller = unitControler;
        }

        isRefershLine = true;
    }
    public void RefreshAnimation()
    {
        if (isRefershLine)
        {
            for (int i = 0; i < posList.Count; i++)
            {
                Transform trans;
                // Buildings anchor on their "IsStartBuildNode" child and every other unit on
                // "BloodNode". If the child is missing, that line is not moved this pass.
                if (posList[i].Controller is BuildingUnitController)
                {
                    trans = posList[i].Controller.UnitTransform.Find("IsStartBuildNode");
                }
                else
                {
                    trans = posList[i].Controller.UnitTransform.Find("BloodNode");
                }

                if (trans != null)
                {
                    Vector3 result = FromMainCameraToUICameraWorldPostion(trans.position);
                    // The left line sits 6.15 units left of the anchor and every other index sits
                    // 5.95 units right, both 0.5 units lower, in UI camera world space.
                    if (i == 0)
                    {
                        result = new Vector3(result.x - 6.15f, result.y - 0.5f, result.z);
                    }
                    else
                    {
                        result = new Vector3(result.x + 5.95f, result.y - 0.5f, result.z);
                    }
                    // A new 0.2 second tween starts on each pass, so the lines ease toward a
                    // moving target instead of snapping to it.
                    posList[i].Trans.DOMove(result, 0.2f);
                    posList[i].Trans.DOScaleY(0.15f, 0.2f);
                }
            }
        }
    }
    public void BackLineAnimation()
    {
        // Clears the flag first, so RefreshAnimation no longer starts tweens that would fight the
        // return tweens.
        isRefershLine = false;
        for (int i = 0; i < posList.Count; i++)
        {
            if (i == 0)
            {
                posList[i].Trans.DOMove(posList[i].Pos, 0.2f);
            }
            else
            {
                posList[i].Trans.DOMove(posList[i].Pos, 0.2f);
            }
            // Only the y scale is restored, to 1; the cached Scal is not used.
            posList[i].Trans.DOScaleY(1f, 0.2f);
        }
    }
    /// <summary>
    /// Destroys the grandchildren under boss and enemy and keeps their direct children as
    /// containers for the next spawn.
    /// </summary>
    public void ClearBossBorthModel(Transform boss, Transform enemy)
    {
        for (int i = 0; i < boss.childCount; i++)
        {
            ClearChild(boss.GetChild(i));
        }
        for (int i = 0; i < enemy.childCount; i++)
        {
            ClearChild(enemy.GetChild(i));
        }
    }
    public void ClearChild(Transform trans)
    {
        // Goes from last to first and destroys each child. Unity carries out Destroy at the end of
        // the frame, so the children are still counted until then.
        for (int i = trans.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(trans.GetChild(i).gameObject);
        }
    }
}
