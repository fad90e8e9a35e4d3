// Stands in for the game server's record of the hub's feature unlocks (CampUI, CampController): each
// unlock clip played (UnlockEffectConfig id) is one bit of user.basic.functionunlock, as the client
// reads it back at login (UserManager.IsFunctionClipPlay).
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    internal static class Camp
    {
        /// <summary>
        /// No reply: the client has already marked the clip as played.
        /// </summary>
        [Handler(ENetMsgId.record_functionopen_req)]
        private static void RecordUnlockClip(Session s, byte[] body)
        {
            entity_id clip = entity_id.UnPack(new ByteArray(body));
            if (clip.id < 64)
            {
                s.Account.user.basic.functionunlock |= 1UL << (int)clip.id;
            }
        }
    }
}
