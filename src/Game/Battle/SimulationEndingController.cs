/*
 * Finishes a simulation (sciamachy) battle over the network. SendBattleReport posts the team,
 * type, class and win flag. On the server's success ack, a coroutine waits the configured finish
 * time, unpacks the report into UserManager and opens the battle ending screen.
 */
using UnityEngine;
using System.Collections.Generic;
using NetProto;
using NetProto.Api;
using NetProto.Proto;
using Game.Battle;
using Game.Config;
using Game.Event;
using Game.UI;
using Manager;

namespace Game.Battle
{
    public class SimulationEndingController: BattleEndingController
    {
        public SimulationEndingController() { }

        protected override void OnRegisterNetHandler()
        {
            NetCore.Instance.RegisterHandler(ENetMsgId.report_sciamachy_success_ack, EndingSuccess);
            NetCore.Instance.RegisterHandler(ENetMsgId.report_sciamachy_failed_ack, EndingFail);
        }

        public override List<WarShipProfile>GetWarShipBattleList()
        {
            // The formation comes from SciamachyController.SimulationTeamId, the same team number
            // that SendBattleReport puts in the request.
            FormationProfile profile = UserManager.Instance.GetFormationProfile(SciamachyController.SimulationTeamId);

            return profile.WarshipGroup;
        }

        public override void SetBattleResult()
        {
            CampMediator.CampaignState = EnumCampaignState.SciamachyExit;
        }

        public override void SendBattleReport()
        {
            sciamachy_start_info info = new sciamachy_start_info();
            info.sciamachytype = (byte)SciamachyController.SimulationType;
            info.sciamachyclass = (byte)SciamachyController.SimulationClass;
            info.teamNo = SciamachyController.SimulationTeamId;
            info.result = isWin;
            NetCore.Instance.Send(ENetMsgId.report_sciamachy_req, info);
        }

        protected override void SendBattleTaskInfo()
        {
            
        }

        private object EndingSuccess(byte[] data)
        {
            // The handler returns at once; the report is applied only after ConstFinishTime
            // seconds have passed inside the coroutine.
            CoroutineManager.Instance.StartCoroutine(this.DelayEndForCamera(data));
            return null;
        }

        protected System.Collections.IEnumerator DelayEndForCamera(byte[] data) {

            yield return StaticCoroutine.WaitForSecond(DataCenter.Instance.GetConfigData<ConstConfig>("ConstFinishTime").value);

            ByteArray ba = new ByteArray(data);
            sciamachy_report_info info = sciamachy_report_info.UnPack(ba);

            this.item_change_info = info.itemchanges;

            // SimulationClass is 1-based: class 1 reads SciamachyIdList[0] and class 3 reads [2].
            // The chosen id selects the SciamachyConfig whose ExpList gives the rewards.
            int sciamachyId = DataCenter.Instance.GetConfigData<SciamachyTypeConfig>((int)SciamachyController.SimulationType).SciamachyIdList[(byte)SciamachyController.SimulationClass - 1]; 
            SciamachyConfig sciamachyConfig = DataCenter.Instance.GetConfigData<SciamachyConfig>(sciamachyId);

            // Player exp gain is ExpList[0] on a win and 0 on a loss, while every warship in the
            // report is credited ExpList[1] whatever the result.
            increasePlayerExp = (uint)(isWin ? sciamachyConfig.ExpList[0] : 0);

            UserManager.Instance.sciamachyDatainfo.SciamachyNum = info.sciamachytimes;
            UserManager.Instance.PlayerExp = (uint)info.playerexp;
            UserManager.Instance.PlayerLevel = (uint)info.playerlv;

            UserManager.Instance.ChangeItemInfo(ItemChangeInfo);

            if (info.warships != null) {
                // Cleared first so gains from an earlier battle do not remain; each reported
                // warship is written back into UserManager before its gain is recorded.
                increaseExp.Clear();
                foreach (warship_info data_info in info.warships) {
                    UserManager.Instance.AddWarShip(data_info, true);
                    increaseExp.Add(data_info.warshipId, (uint)sciamachyConfig.ExpList[1]);
                }
            }

            // If BattleEndingUI is already held by the UI manager, it goes back to it; otherwise
            // the screen is pushed forward.
            if(UIManager.Instance.HasUI(UIBase<BattleEndingUI>.Instance))
            {
                UIManager.Instance.Backward(true, UIBase<BattleEndingUI>.Instance);
            }
            else
            {
                UIManager.Instance.Forward(UIBase<BattleEndingUI>.Instance);
            }            
        }

        private object EndingFail(byte[] data)
        {
            return null;
        }
    }
}
