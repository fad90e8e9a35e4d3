// Stands in for the game server's new-player guide: the ships the tutorial battle fights with
// (TutorialController) and the reward of a guide step (GuideController.SendNodeEnterRequest), granted the
// first time the client enters that step.
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;
using Newtonsoft.Json;

namespace GameServer
{
    public partial class Account
    {
        /// <summary>
        /// The guide steps whose reward has been granted.
        /// </summary>
        public List<int> guideRewards = new List<int>();
    }

    internal static class Guide
    {
        /// <summary>
        /// The step's reward (GuideConfig.reward, a quoted JSON list of ItemId/ItemQuantity) as resource
        /// deltas, once a step; a step without a reward, or one already granted, changes nothing.
        /// </summary>
        [Handler(ENetMsgId.new_user_guide_req)]
        private static void StepReward(Session s, byte[] body)
        {
            int id = auto_id.UnPack(new ByteArray(body)).id;
            GuideConfig step = Tables.Get<GuideConfig>(id);
            item_change_info change = Defaults.New<item_change_info>();
            if (step != null && step.reward != "null" && !s.Account.guideRewards.Contains(id))
            {
                s.Account.guideRewards.Add(id);
                List<QItem> items = JsonConvert.DeserializeObject<List<QItem>>(step.reward.Substring(1, step.reward.Length - 2).Replace("\"\"", "\""));
                change.res = items.Select(i => s.Account.AddRes((uint)i.ItemId, i.ItemQuantity)).ToArray();
            }
            s.Send(ENetMsgId.new_user_guide_success_ack, change);
        }

        /// <summary>
        /// The tutorial battle puts the destroyer Yukikaze (1011) and the light cruiser Belfast (1032) in
        /// its first two places: a new commander has them from the start.
        /// </summary>
        [NewAccount]
        private static void SeedTutorialShips(Account a)
        {
            a.user.warships = a.user.warships.Concat(new[] { 1011, 1032 }.Where(t => Tables.Get<WarshipConfig>(t) != null).Select(t => Dock.NewShip(a, t, 5))).ToArray();
        }
    }
}
