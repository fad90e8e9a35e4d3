/*
 * Builds and sends the end-of-battle PvP report, then shows victory or defeat based on the
 * server's reply. Enter binds the UI and registers listeners. Those listeners cache the enemy
 * buildings and warships from EnemyBuildingInfo and the latest res_change array from
 * ResourceChange. BattleEnd reads those caches plus the player's battle list and sends
 * npvp_fight_enemy_report_req. The success ack then forwards the UI, updates the score and shows
 * the result, while the failure ack returns to the camp scene. An EnemyBuildingInfo event must
 * arrive before BattleEnd, since the building list is read without a null check.
 */
using System.Collections.Generic;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;
using NetProto;
using NetProto.Api;
using NetProto.Dispatcher;
using NetProto.Proto;
using UnityEngine;
using UnityEngine.Networking;
using ElreVik;

public class PvpBattleEndingController : Controller
{
    RaidMediator mediator;
    PvpBattleEndingUI uiInstance;    
    
    List<BuildingProfile> buildProfileList;
    List<WarShipProfile> warshipProfileList;
    /// <summary>
    /// Cleared on every Enter and replaced by each ResourceChange event.
    /// </summary>
    res_change[] res_change;
    bool isWin;
    /// <summary>
    /// This is static and is reset to false on every Enter. Its value is sent as the report's
    /// isAbandon flag.
    /// </summary>
    public static bool IsRetreat;
    public PvpBattleEndingController()
    {

    }

    public res_change[] ResChange
    {
        get { return res_change; }
    }

    public override void Enter(IMediator m)
    {
        base.Enter(m);
        mediator = m as RaidMediator;
        uiInstance = UIBase<PvpBattleEndingUI>.Instance;

        uiInstance.SetController(this);

        res_change = null;

        IsRetreat = false;
        EventCenter.Instance.RegisterListener(EnumEventType.EnemyBuildingInfo, OnSpawnBuilding);
        EventCenter.Instance.RegisterListener(EnumEventType.ResourceChange, OnResourceChange);
    }

    public override void Exit()
    {
        base.Exit();
        EventCenter.Instance.UnRegisterListener(EnumEventType.EnemyBuildingInfo, OnSpawnBuilding);
        EventCenter.Instance.UnRegisterListener(EnumEventType.ResourceChange, OnResourceChange);
    }

    protected override void OnRegisterNetHandler()
    {
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.npvp_fight_enemy_report_success_ack, GetPvpBattleReportSucceed);
        NetProto.Singleton<NetCore>.Instance.RegisterHandler(ENetMsgId.npvp_fight_enemy_report_failed_ack, GetPvpBattleReportFailed);
    }

    void OnSpawnBuilding(GameEvent ev)
    {
        MatchEnemyUnit matchunit = ev.Param as MatchEnemyUnit;
        buildProfileList = matchunit.BuildInfoList;
        warshipProfileList = matchunit.WarShipInfoList;
    }

    /// <summary>
    /// Packs three arrays: player ship HP, enemy building HP and enemy ship HP. A null player
    /// battle list produces an empty array. The frame record string is attached to the report.
    /// </summary>
    public void BattleEnd(int resultType)
    {
        byte teamId = Singleton<UserManager>.Instance.BattleFormationID;
        List<WarShipProfile> shipList = Singleton<UserManager>.Instance.GetWarShipBattleList();

        int count = shipList == null ? 0 : shipList.Count;
        warship_durability_info[] arrInfo = new warship_durability_info[count];
        for (int i = 0; i < count; i++)
        {
            arrInfo[i] = new warship_durability_info();
            arrInfo[i].warshipId = shipList[i].InstanceId;
            arrInfo[i].durability = shipList[i].CurrentHp;
        }

        // buildProfileList must already be set by OnSpawnBuilding at this point.
        count = buildProfileList.Count;
        fight_construction[] arrInfo2 = new fight_construction[count];
        for (int i = 0; i < count; i++)
        {
            arrInfo2[i] = new fight_construction();
            arrInfo2[i].constructionId = buildProfileList[i].InstanceId;
            arrInfo2[i].constructionHp = buildProfileList[i].CurrentHp;
        }

        warship_durability_info[] arrInfoEnemy = null;
        if (warshipProfileList != null && warshipProfileList.Count > 0)
        {
            count = warshipProfileList.Count;
            arrInfoEnemy = new warship_durability_info[count];
            for (int i = 0; i < count; i++)
            {
                arrInfoEnemy[i] = new warship_durability_info();
                arrInfoEnemy[i].warshipId = warshipProfileList[i].InstanceId;
                arrInfoEnemy[i].durability = warshipProfileList[i].CurrentHp;
            }
        }
        else
        {
            // When there are no enemy ships, an empty array is sent instead of null, so the report
            // always carries an array.
            arrInfoEnemy = new warship_durability_info[0];

        }
        string record = FrameEventCenter.Instance.GetRecordString();

        SendBattleReport(teamId, arrInfo, arrInfoEnemy, arrInfo2, record);
    }

    public void SendBattleReport(byte teamId, warship_durability_info[] info_dura, warship_durability_info[] info_dura_enemy, fight_construction[] info_con, string record)
    {
        fight_enemy_report report = new fight_enemy_report();
        report.teamId = teamId;
        report.info_dura = info_dura;
        report.info_con = info_con;
        report.info_dura_enemy = info_dura_enemy;
        report.record = record;
        report.isAbandon = IsRetreat;

        NetProto.Singleton<NetCore>.Instance.Send(ENetMsgId.npvp_fight_enemy_report_req, report);
    }

    object GetPvpBattleReportSucceed(byte[] data)
    {
        ByteArray rawData = new ByteArray(data);
        npvp_result pvpResult = npvp_result.UnPack(rawData);

        // Element 4 of npvpscores is added to PvpScore, so the array must have at least five
        // entries.
        Singleton<UserManager>.Instance.PvpScore += (int)pvpResult.npvpscores[4];

        bool isVictory = pvpResult.win;

        // The UI is forwarded before RefreshItem and the victory or defeat display run.
        UIManager.Instance.Forward(uiInstance);

        uiInstance.RefreshItem(pvpResult);

        if (isVictory)
        {
            uiInstance.ShowVictory();
        }
        else
        {
            uiInstance.ShowDefeated();            
        }

        return null;
    }

    object GetPvpBattleReportFailed(byte[] data)
    {
        GameSceneManager.Instance.LoadSceneAsync(GameSceneManager.CampScene,false,null,"LoadingScene");
        return null;
    }

    /// <summary>
    /// A param that is not a res_change array leaves the field null because of the `as` cast.
    /// </summary>
    void OnResourceChange(GameEvent ev)
    {
        res_change = ev.Param as res_change[]; ;
    }
}
