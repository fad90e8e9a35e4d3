/*
 * Backs SallyUI in the camp. Enter registers the controller with the UI and keeps the mediator as
 * a CampMediator. Function-lock queries are forwarded to that mediator with a final argument of
 * false. SwitchToCommissionUI raises the GetUnlockWarZoneInfo event with an empty payload.
 * CommissionUnLockState returns a status code and also fills in the texts, the level label and the
 * required level that the caller needs to show.
 */
using NetProto.Api;
using NetProto.Proto;

using System.Collections.Generic;
using Game;
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;

public class SallyController : Controller
    {
        private CampMediator mediator;


    public SallyController()
        {
        }

    public override void Enter(IMediator m)
    {
        base.Enter(m);

        mediator = m as CampMediator;
        Game.UI.UIBase<SallyUI>.Instance.SetController(this);

    }
    
public override void Exit()
    {
        base.Exit();
    }

public void SwitchToCommissionUI()
    {   
        Singleton<EventCenter>.Instance.SendEvent(EnumEventType.GetUnlockWarZoneInfo, default(GameEvent));
    }

    /// <summary>
    /// 关卡是否解锁
    /// </summary>
    /// <returns></returns>
    public int CommissionUnLockState(out string outtext1
        , out string outtext2
        , out string outcpName
        , out int outuserLevel
        )
        {
            // Only the first CommissionConfig entry is consulted.
            CommissionConfig commissionConFig = DataCenter.Instance.GetConfigList<CommissionConfig>()[0] as CommissionConfig;
            outtext1 = DataCenter.Instance.GetConfigData<TranslationConfig>(67996).text;
            outtext2 = DataCenter.Instance.GetConfigData<TranslationConfig>(67997).text;


            // The pass rate is scaled by 100 before the comparison, so a returned 0.75 becomes 75
            // and meets a configured rate of 60.
            var passRate = Singleton<UserManager>.Instance.GetLevelRate(commissionConFig.LevelRate.id) * 100;
            bool isPassLevel = passRate >= commissionConFig.LevelRate.rate;
            // The chapter is the hundreds digit and the level is the ones digit. For ID 10203,
            // (10203 / 100) % 10 = 2 and 10203 % 10 = 3, which gives "2-3".
            int chapter = (commissionConFig.LevelRate.id / 100) % 10;
            int level = commissionConFig.LevelRate.id % 10;
            outcpName = chapter + "-" + level;
            // The reported level comes from unlockCondition2, while the player check below
            // compares against PlayerLevel.
            outuserLevel = commissionConFig.unlockCondition2;
            bool isPlayerLevel = Singleton<UserManager>.Instance.PlayerLevel >= commissionConFig.PlayerLevel;
            // The pass-rate check comes first, so 1 is returned even when the player level is also
            // too low.
            if (isPassLevel == false)
            {
                return 1;//关卡未解锁
            }
            if (isPlayerLevel == false)
            {
                return 2;//指挥官限制
            }
            return 0;
        }

   

    public bool ShowLockTipInfo(List<FunctionOpenConfig> openConfigList, int id, bool showTip)
    {
        return mediator.ShowLockTipInfo(openConfigList, id, showTip,false);
    }

    public void GetFunctionOpenBtnState(Transform btnParent, FunctionOpenConfig openConfig)
    {
        mediator.GetFunctionOpenBtnState(btnParent, openConfig,false);
    }

}
