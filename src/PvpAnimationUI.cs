/*
 * Shows the pre-battle intro for an arena match and then hands control back to the controller.
 * RestData stores both ships and both arena infos. OnVisible reads them to fill the left panel
 * with the player's ship, nickname and step, and the right panel with the enemy's, each through
 * SetPlayerInfo. OnVisible then starts WaitPlayAnimation on the shared coroutine manager, which
 * waits for the length of the root Animation clip and then calls the controller's battle start
 * event. RestData therefore has to run before the panel becomes visible.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using NetProto.Proto;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PvpAnimationUI : UIBase<PvpAnimationUI>
{
    PvpAnimationUIController controller;

    /// <summary>
    /// Held so WaitPlayAnimation can stop its own coroutine through the coroutine manager once the
    /// battle start event is sent.
    /// </summary>
    IEnumerator coroutine;
    public WarShipProfile selfship;
    public WarShipProfile enemyship;
    public arena_basic_type_info selfinfo;
    public arena_match_enemy_info enemyinfo;
    public override string ComponentName
    {
        get
        {
            return "PortBattleStartUI";
        }
    }

    protected override string ComponentPath
    {
        get
        {
            return "PortBattleStartUI";
        }
    }


    string _lastAnimName = String.Empty;
    public override EnumUIType ComponentType
    {
        get { return EnumUIType.Arena; }
    }

    public override void SetController(Controller c)
    {
        this.controller = c as PvpAnimationUIController;
    }

    /// <summary>
    /// Only stores the four values and redraws nothing; OnVisible reads them later, so call this
    /// before showing the panel.
    /// </summary>
    public void RestData(WarShipProfile _self, WarShipProfile _enemy, arena_basic_type_info _selfinfo, arena_match_enemy_info _enemyweijie)
    {
        this.selfship = _self;
        this.enemyship = _enemy;
        this.selfinfo = _selfinfo;
        this.enemyinfo = _enemyweijie;
      
    }
    protected override void OnLoad()
    {
    }
    protected override void OnVisible()
    {
        // Both rank rows are re-enabled on every show, whether or not the right side gets enemy
        // data below.
        GetUIObject("root/left/rank").SetActive(true);
        GetUIObject("root/right/rank").SetActive(true);
        GameObject leftobj = GetUIObject("root/left");
        List<WarShipProfile> ships = UserManager.Instance.GetWarShipBattleList();
        // With no selfinfo, the left rank shows the literal "--" instead of a step number.
        string step=string.Empty;
        if (selfinfo != null)
        {
            step = selfinfo.step.ToString();

        }
        else
        {
            step = "--";
        }
        TranslationConfig name = DataCenter.Instance.GetConfigData<TranslationConfig>(11014078);
        SetPlayerInfo(leftobj, this.selfship, UserManager.Instance.NickName, step, name);

        GameObject rightobj = GetUIObject("root/right");

        // The config is looked up through enemyship.ConfigId only when enemyship is set; with no
        // enemyship the right panel is skipped.
        MonsterInfoConfig enemynameconfig = this.enemyship != null ? DataCenter.Instance.GetConfigData<MonsterInfoConfig>(this.enemyship.ConfigId) : null;

        if (enemyship != null)
        {
            TranslationConfig enemyname = DataCenter.Instance.GetConfigData<TranslationConfig>(11014077);
            SetPlayerInfo(rightobj, this.enemyship, this.enemyinfo.enemyrolename, this.enemyinfo.enemystep.ToString(), enemyname);
        }


        coroutine = WaitPlayAnimation();
        Singleton<Manager.CoroutineManager>.Instance.StartCoroutine(coroutine);


    }
    /// <summary>
    /// Fills one side of the intro: the spine figure under "role", the name through nameconfig and
    /// the step through a shared rank text config. With no FigureConfig the spine object is hidden,
    /// but both texts are still set.
    /// </summary>
    private void SetPlayerInfo(GameObject rootObj, WarShipProfile shipProfile, string name, string weijie, TranslationConfig nameconfig)
    {
        SkeletonAnimation spine = GetUIObject(rootObj.transform, "role").GetComponent<SkeletonAnimation>();
        var shipFigureConfig = shipProfile.FigureConfig;
        if (shipFigureConfig != null)
        {
            // For figure id 90002 the animation comes from the second SkillPathList entry, so that
            // list needs at least two entries. Every other figure uses the ship's own SpinePath,
            // and both branches use the figure's mvpFigure.
            if(shipFigureConfig.id==90002)
            { 
            Util.ChangeSkillSpineAni(spine, shipFigureConfig.SkillPathList[1], shipFigureConfig.mvpFigure);

            }else
            {
                if (shipProfile != null)
                {
                    Util.ChangeSkillSpineAni(spine, shipProfile.SpinePath, shipProfile.FigureConfig.mvpFigure);
                }
            }
        }
        else
        {
            spine.gameObject.SetActive(false);
        }

        // The name and rank texts are looked up under rootObj, so each side shows its own.
        Text nametxt = GetUIObject(rootObj.transform, "name/text").GetComponent<Text>();
        nameconfig.SetText(nametxt, name);
        Text step1 = GetUIObject(rootObj.transform, "rank/num").GetComponent<Text>();
        TranslationConfig stepconfig = DataCenter.Instance.GetConfigData<TranslationConfig>(11014076);
        stepconfig.SetText(step1, weijie);

    }

    /// <summary>
    /// The wait matches the root Animation clip length, so a 2.5 second clip delays the battle
    /// start event by 2.5 seconds. The root object needs an Animation component with a clip
    /// assigned.
    /// </summary>
    IEnumerator WaitPlayAnimation()
    {
        Animation animation = GetUIObject("root").GetComponent<Animation>();
        float time = animation.clip.length;
        yield return new WaitForSeconds(time);
        controller.SendBattleStartEvent();
        Singleton<Manager.CoroutineManager>.Instance.StopCoroutine(coroutine);
    }

}
