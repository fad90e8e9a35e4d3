/*
 * Shows the port-battle start banner: when it becomes visible, the left side gets the local
 * player's lead ship, nickname and port score, and the right side gets the matched enemy's, or an
 * empty side when no enemy is set. A coroutine then waits for the length of the root Animation
 * clip and asks the controller to send the battle-start event. SetController must be called before
 * the panel becomes visible, because the coroutine calls the controller without a null check.
 */
using DG.Tweening;
using Game.Config;
using Game.UI;
using Manager;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 开始战斗提示界面
/// </summary>
public class PvpBattleStartUI : UIBase<PvpBattleStartUI>
{
    /// <summary>
    /// Assigned by SetController; stays null if the passed controller is not a
    /// PvpBattleStartController, because of the as cast.
    /// </summary>
    private PvpBattleStartController controller;
    /// <summary>
    /// Holds the running WaitPlayAnimation enumerator so the coroutine can stop itself through
    /// CoroutineManager after the start event is sent.
    /// </summary>
    private System.Collections.IEnumerator coroutine;

    public override string ComponentName
    {
        get { return "PortBattleStartUI"; }
    }

    protected override string ComponentPath
    {
        get { return "PortBattleStartUI"; }
    }

    public override EnumUIType ComponentType
    {
        get { return EnumUIType.PVP; }
    }

    public override void SetController(Controller c)
    {
        controller = c as PvpBattleStartController;
    }

    protected override void OnLoad()
    {
        
    }
    
    protected override void OnVisible()
    {
        //港战
        GetUIObject("root/left/point").SetActive(true);
        GetUIObject("root/right/point").SetActive(true);

        //设置自已的信息
        GameObject left = GetUIObject("root/left");
        var shipInfoList = Singleton<UserManager>.Instance.GetWarShipBattleList();//取旗舰Profile
        var translationConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014078);
        // Index 0 of the battle list is read, so the list must hold at least one ship.
        SetPlayerInfo(left, shipInfoList[0], Singleton<UserManager>.Instance.NickName, Singleton<UserManager>.Instance.PortScore, translationConfig);
        //设置对手信息
        GameObject right = GetUIObject("root/right");
        if (MatchController.MatchEnemy != null)
        {
            //数据2054与TranslationConfig无关！！！
            string nickname = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(Singleton<DataCenter>.Instance.GetConfigData<TextConfig>(2054).textTransint).text;
            var enemyTransConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014077);
            SetPlayerInfo(right, MatchController.MatchEnemy.WarShipInfoList[0], nickname, MatchController.MatchEnemy.PortScore, enemyTransConfig);
        }
        else
        {
            UDebug.LogWarning("MatchController.MatchEnemy is null");
            // A null profile hides the role spine and a null config skips the name text, but the
            // score text is still written, with 0.
            SetPlayerInfo(right, null, string.Empty,0,null);
        }

        coroutine = WaitPlayAnimation();

        Singleton<CoroutineManager>.Instance.StartCoroutine(coroutine);
    }

    /// <summary>
    /// Fills one side of the banner under rootObj: the role spine from the ship profile, the name
    /// through config, and the port score through translation 11014079, which is loaded with no
    /// null check.
    /// </summary>
    private void SetPlayerInfo(GameObject rootObj,WarShipProfile shipProfile, string name, int portScore, TranslationConfig config)
    {
        #region 设置战舰形象
        SkeletonAnimation spineAnimation = GetUIObject(rootObj.transform, "role").GetComponent<SkeletonAnimation>();
        if (shipProfile == null)
        {
            spineAnimation.gameObject.SetActive(false);
        }
        else
        {
            ShipFigureConfig shipConfig = shipProfile.FigureConfig;
            if (shipConfig == null)
            {
                spineAnimation.gameObject.SetActive(false);
            }
            else
            {
                spineAnimation.gameObject.SetActive(true);
                // Figure config 90002 loads its spine from the second skill path instead of the
                // profile's own spine path.
                if (shipConfig.id == 90002)
                {
                    //守卫岛登场后有个角色变身效果
                    Util.ChangeSkillSpineAni(spineAnimation, shipConfig.SkillPathList[1], shipConfig.mvpFigure);
                }
                else
                {
                    Util.ChangeSkillSpineAni(spineAnimation, shipProfile.SpinePath, shipProfile.FigureConfig.mvpFigure);
                }
            }
        }
        #endregion
        #region 设置名字与港战分值
        Text text = GetUIObject(rootObj.transform, "name/text").GetComponent<Text>();
        if (config != null)
        {
            config.SetText(text, name);
        }
        //显示港战分值
        Text pointText = GetUIObject(rootObj.transform, "point/num").GetComponent<Text>();
        var ratConfig = Singleton<DataCenter>.Instance.GetConfigData<TranslationConfig>(11014079);
        ratConfig.SetText(pointText, portScore);
        #endregion
    }

    /// <summary>
    /// 等待播放动画后进行下一步
    /// </summary>
    private System.Collections.IEnumerator WaitPlayAnimation()
    {
        Animation anim = GetUIObject("root").GetComponent<Animation>();
        //先播出动画
        float time = anim.clip.length;

        // The wait uses only the clip length; it does not check whether the Animation is actually
        // playing.
        yield return new WaitForSeconds(time);

        controller.SendBattleStartEvent();

        Singleton<CoroutineManager>.Instance.StopCoroutine(coroutine);
    }
}
