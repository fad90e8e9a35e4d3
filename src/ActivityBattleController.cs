/*
 * Battle controller for activity battles: BattleEnd runs at most once per battle and then calls
 * RechargeHp(true) on each ship in the battle list. The guard flag is cleared in InitData before
 * base initialisation, so each new battle can end once.
 */
using Game.Config;
using Game.Event;
using Game.UI;
using UnityEngine;
using System.Collections.Generic;
using NetProto;
using NetProto.Proto;
using Game.Battle;

//活动校验机控制器
public class ActivityBattleController : BattleController
{
    public bool isResultExecute;
    public override void BattleEnd(bool isWin)
    {
        // A repeated BattleEnd call returns here, so the base end logic and the HP recharge are
        // not run twice.
        if (isResultExecute)
        {
            return;
        }
        isResultExecute = true;
        base.BattleEnd(isWin);
        RevertHp();
        
    }
    public void RevertHp()
    {
        List<WarShipProfile> myList = GetWarShipBattleList();
        if (myList != null && myList.Count > 0)
        {
            for (int i = 0; i < myList.Count; i++)
            {
                myList[i].RechargeHp(true);
            }
        }
    }
    public override void Enter(IMediator m)
    {
        base.Enter(m);
    }

    public override void Exit()
    {
        base.Exit();
    }

    protected override void InitData()
    {
        isResultExecute = false;
        base.InitData();
    }

    protected override void OnRegisterNetHandler()
    {
        base.OnRegisterNetHandler();
    }

    protected override void OnTimeEnd()
    {
        base.OnTimeEnd();
    }
}
