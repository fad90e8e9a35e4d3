// Stands in for the game server's daily sign-in (SignInUI.cs, SignInUIController.cs): the days of the
// CheckInConfig cycle the player signed in (user.check_info.checkInDays) and the signed-days rewards of
// CheckInRewardConfig taken (accumulatedcheckInSatatus), kept in the player's data.
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int SignedInToday = 99035;
        public const int NoMakeUpSignIn = 99036;
    }

    internal static class SignIn
    {
        /// <summary>
        /// Today's day of the cycle, counted as the client counts it (SignInUIController.CalculateCurrentDay):
        /// whole days from the day the player was created, round the CheckInConfig rows.
        /// </summary>
        internal static int Today(Account a)
        {
            int count = Tables.List<CheckInConfig>().Count;
            DateTime created = DateTimeOffset.FromUnixTimeSeconds(a.user.basic.creatPlayerTime).LocalDateTime.Date;
            return count == 0 ? -1 : (DateTime.Now - created).Days % count;
        }

        /// <summary>
        /// Today's sign-in: today's row of the cycle, once a day, with its items.
        /// </summary>
        [Handler(ENetMsgId.user_check_in_req)]
        private static void SignInToday(Session s, byte[] body)
        {
            int today = Today(s.Account);
            CheckInConfig day = today < 0 ? null : Tables.List<CheckInConfig>()[today];
            if (day == null || s.Account.user.check_info.checkInDays.Contains((ushort)day.id))
            {
                s.Fail(ENetMsgId.user_check_in_fail_ack, Codes.SignedInToday);
                return;
            }
            s.Send(ENetMsgId.user_check_in_success_ack, SignDay(s.Account, day));
        }

        /// <summary>
        /// A make-up sign-in (checkIn_id = a CheckInConfig id): a day of the cycle before today that was
        /// missed.
        /// </summary>
        [Handler(ENetMsgId.retroactive_req)]
        private static void MakeUp(Session s, byte[] body)
        {
            checkIn_id req = checkIn_id.UnPack(new ByteArray(body));
            List<CheckInConfig> days = Tables.List<CheckInConfig>();
            int index = days.FindIndex(d => d.id == req.id);
            if (index < 0 || index >= Today(s.Account) || s.Account.user.check_info.checkInDays.Contains(req.id))
            {
                s.Fail(ENetMsgId.retroactive_failed_ack, Codes.NoMakeUpSignIn);
                return;
            }
            s.Send(ENetMsgId.retroactive_success_ack, SignDay(s.Account, days[index]));
        }

        /// <summary>
        /// A signed-days reward (byte_id = a CheckInRewardConfig id): enough days signed, taken once.
        /// </summary>
        [Handler(ENetMsgId.get_checkin_item_req)]
        private static void SignedDaysReward(Session s, byte[] body)
        {
            byte_id req = byte_id.UnPack(new ByteArray(body));
            CheckInRewardConfig reward = Tables.Get<CheckInRewardConfig>(req.id);
            check_in_info info = s.Account.user.check_info;
            int code = reward == null ? Codes.NoSuchReward
                : info.accumulatedcheckInSatatus.Contains(req.id) ? Codes.RewardTaken
                : info.checkInDays.Length < reward.condition ? Codes.GoalNotReached
                : 0;
            if (code != 0)
            {
                s.Fail(ENetMsgId.get_checkin_item_failed_ack, code);
                return;
            }
            info.accumulatedcheckInSatatus = info.accumulatedcheckInSatatus.Append(req.id).ToArray();
            s.Send(ENetMsgId.get_checkin_item_success_ack, s.Account.Grant(reward.itemList));
        }

        private static item_change_info SignDay(Account a, CheckInConfig day)
        {
            a.user.check_info.checkInDays = a.user.check_info.checkInDays.Append((ushort)day.id).ToArray();
            return a.Grant(day.itemList);
        }
    }
}
