/*
 * Fills both sides of a PvP loading screen from the static
 * PvpSelectEnemyController.pvpAnimationdata and plays the start clip. When the AnimationCallUI
 * reports an item animation complete, it removes the loading scene and opens the target async
 * scene. Awake must run before FreshUI or PlayeAnimation, since it resolves Anima and wires that
 * callback.
 */
using Game.Config;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class PvpLoadingUI : MonoBehaviour
{
    public Animation Anima;
    AnimationCallUI Callui;

    bool isPlayEnd = false;

    PvpAnimationData data;
    private void Awake()
    {
        Anima = this.transform.Find("root").GetComponent<Animation>();
        Callui = Anima.GetComponent<AnimationCallUI>();
        // The callback is assigned rather than added, so it replaces any handler already set on
        // this AnimationCallUI.
        Callui.onItemPlayAnimationComplete = PlayerComplete;
    }

    public void FreshUI()
    {
        // When data is null, the rank text becomes "--" but neither side is filled; the start clip
        // still plays.
        data = PvpSelectEnemyController.pvpAnimationdata;


        GameObject left = GameObject.Find("left");

        var pvpMaintain = Singleton<UserManager>.Instance.GetWarShipBattleList();

        string weijie = string.Empty;

        if (data != null)
        {
            weijie = (data._selfinfo.step).ToString();
        }
        else
        {
            weijie = "--";
        }
        // The self side renders its name through translation 11014078 and the enemy side through
        // 11014077; both ranks go through 11014076 in SetPlayerInfo.
        TranslationConfig morentc3 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014078);
        if (data != null)
            SetPlayerInfo(left, data._self, Singleton<UserManager>.Instance.NickName, weijie, morentc3);

        TranslationConfig morentc2 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014077);
        GameObject right = GameObject.Find("right");

        // Both branches fill the right side with the same enemy profile, name and rank.
        if (data != null && data._enemy.ConfigId > 99999)
        {
            var monsterConfig = DataCenter.Instance.GetConfigData<MonsterInfoConfig>(data._enemy.ConfigId);
            SetPlayerInfo(right, data._enemy, data._enemyinfo.enemyrolename, data._enemyinfo.enemystep.ToString(), morentc2);
        }
        else if (data != null)
        {
            SetPlayerInfo(right, data._enemy, data._enemyinfo.enemyrolename, data._enemyinfo.enemystep.ToString(), morentc2);
        }



        Anima.Play("pvp_competitive_start");
    }

    private void SetPlayerInfo(GameObject rootObj, WarShipProfile shipProfile, string name, string weijie, Game.Config.TranslationConfig conifg)
    {
        SkeletonAnimation ske = rootObj.transform.Find("role").GetComponent<SkeletonAnimation>();
        var ConfigId = shipProfile.FigureConfig;

        // With no FigureConfig the role spine is hidden. Figure 90002 takes its skeleton from
        // SkillPathList[1]; all others take the profile's SpinePath.
        if (ConfigId != null)
        {
            if (ConfigId.id == 90002)
            {
                Util.ChangeSkillSpineAni(ske, ConfigId.SkillPathList[1], ConfigId.mvpFigure);
            }
            else
            {
                if (shipProfile != null)
                    Util.ChangeSkillSpineAni(ske, shipProfile.SpinePath, shipProfile.FigureConfig.mvpFigure);
            }
        }
        else
        {
            ske.gameObject.SetActive(false);
        }

        Text lName = rootObj.transform.Find("name/text").GetComponent<Text>();
        conifg.SetText(lName, name);
        TranslationConfig morentc1 = DataCenter.Instance.GetConfigData<TranslationConfig>(11014076);

        Text lWeijie = rootObj.transform.Find("rank/num").GetComponent<Text>();

        morentc1.SetText(lWeijie, weijie);
    }
    private void PlayerComplete(GameObject obj)
    {
        // The loading scene is removed first, then the pending target scene is opened.
        GameSceneManager.Instance.RemoveSelfScene(new PvpLoadingScene());
        GameSceneManager.Instance.OpenTargetAsyncScene();
    }

    public void PlayeAnimation()
    {
        // Plays the closing clip; the scene switch comes from the completion callback, not from
        // this call.
        Anima.Play("pvp_competitive_stop");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
