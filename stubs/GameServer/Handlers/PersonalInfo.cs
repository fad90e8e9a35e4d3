// Stands in for the game server's side of the commander's page (PersonalInfoController.cs, PersonalInfoUI.cs,
// LoginManager.LogOff): the head icon (the hub's secretary) set to a ship the player owns, in one of the
// girl skins he owns, or to the Live2D secretary every player may pick (MiscellaneousConfig 31); and the
// account cancellation a guest sends on leaving, after which the link is logged out. (Binding a platform
// account is refused in Login.cs.)
using System.Linq;
using Game.Config;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public static partial class Codes
    {
        public const int HeadNotOwned = 99281;
    }

    internal static class PersonalInfo
    {
        // The MiscellaneousConfig row whose itemId is the Live2D secretary (PersonalInfoUI.GetLive2DModel).
        private const int Live2DSecretary = 31;

        [Handler(ENetMsgId.user_set_head_icon_req)]
        private static void SetHead(Session s, byte[] body)
        {
            replace_ship_headicon req = replace_ship_headicon.UnPack(new ByteArray(body));
            user_info user = s.Account.user;
            MiscellaneousConfig live2D = Tables.Get<MiscellaneousConfig>(Live2DSecretary);
            GirlSkinConfig skin = Tables.Get<GirlSkinConfig>(req.headiconskin);
            bool allowed = req.headiconskin == 0
                ? (live2D != null && live2D.itemId == req.headicon) || user.warships.Any(w => w.warshipTid == req.headicon)
                : skin != null && skin.shipId == req.headicon && user.girlskin.Any(g => g.id == (uint)req.headiconskin);
            if (!allowed)
            {
                s.Fail(ENetMsgId.user_set_head_icon_failed_ack, Codes.HeadNotOwned);
                return;
            }
            user.basic.headIcon = (uint)req.headicon;
            user.basic.headIconSkin = req.headiconskin;
            s.Send(ENetMsgId.user_set_head_icon_success_ack, req);
        }

        /// <summary>
        /// The account stays kept (a later login with its token finds it); this link is logged out.
        /// </summary>
        [Handler(ENetMsgId.cancellation_account_req)]
        private static void Cancel(Session s, byte[] body)
        {
            Accounts.Save(s.Account);
            s.Account = null;
            s.Send(ENetMsgId.cancellation_account_success_ack, null);
        }
    }
}
