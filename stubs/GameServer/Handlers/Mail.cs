// Stands in for the game server's mailbox (MailController.cs): the player's mails and the raid reports
// of the home port, as the server keeps them for each account. The client names a mail by its place in
// the list it was sent (mail_read_req, mail_handle_req), so the kept order is the list's order.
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
        public const int NoSuchMail = 99231;
    }

    public partial class Account
    {
        /// <summary>
        /// The mailbox, newest last; status is true once read.
        /// </summary>
        public List<mail> mails = new List<mail>();

        /// <summary>
        /// The raid reports of the home port (npvp_get_mail_req).
        /// </summary>
        public List<npvp_mail> pvpMails = new List<npvp_mail>();
    }

    internal static class Mail
    {
        // TranslationConfig rows of the welcome mail's title and text.
        private const uint WelcomeTitle = 1703001;
        private const uint WelcomeText = 1703002;
        // The secretary whose portrait the welcome mail shows (WarshipConfig).
        private const int WelcomeSender = 1076;
        // TranslationConfig rows of the supply mail's title and text.
        private const uint SuppliesTitle = 1723001;
        private const uint SuppliesText = 1723002;

        [Handler(ENetMsgId.mail_getlist_req)]
        private static void List(Session s, byte[] body)
        {
            s.Send(ENetMsgId.mail_getlist_succeed_ack, new mail_list { mails = s.Account.mails.ToArray() });
        }

        [Handler(ENetMsgId.npvp_get_mail_req)]
        private static void RaidReports(Session s, byte[] body)
        {
            s.Send(ENetMsgId.npvp_get_mail_resp, new npvp_mail_list { mail = s.Account.pvpMails.ToArray() });
        }

        /// <summary>
        /// The mail opened is kept as read. No reply: the client has marked it read already.
        /// </summary>
        [Handler(ENetMsgId.mail_read_req)]
        private static void Read(Session s, byte[] body)
        {
            mail opened = At(s.Account, auto_id.UnPack(new ByteArray(body)).id);
            if (opened != null)
            {
                opened.status = true;
            }
        }

        /// <summary>
        /// The mail's attachments go to the player's stock and the mail leaves the mailbox (a mail without
        /// attachments is simply deleted); isok makes the client fetch the list again.
        /// </summary>
        [Handler(ENetMsgId.mail_handle_req)]
        private static void Handle(Session s, byte[] body)
        {
            mail taken = At(s.Account, auto_id.UnPack(new ByteArray(body)).id);
            if (taken == null)
            {
                s.Fail(ENetMsgId.mail_handle_faild_ack, Codes.NoSuchMail);
                return;
            }
            s.Account.mails.Remove(taken);
            item_change_info change = s.Account.Change(taken.attachment.Select(a => new Item((int)a.tid, a.quanity)));
            s.Send(ENetMsgId.mail_handle_succeed_ack, new mail_info { isok = true, items = change });
        }

        private static mail At(Account a, int index)
        {
            return index >= 0 && index < a.mails.Count ? a.mails[index] : null;
        }

        /// <summary>
        /// A new commander finds the admiralty's welcome in the mailbox, unread, and after it a mail of
        /// starting supplies to take.
        /// </summary>
        [NewAccount]
        private static void SeedWelcome(Account a)
        {
            a.mails.Add(Defaults.Fill(new mail
            {
                titleId = WelcomeTitle,
                descId = WelcomeText,
                positionstatus = true,
                time = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm"),
                mailHead = WelcomeSender,
            }));
            a.mails.Add(Defaults.Fill(new mail
            {
                titleId = SuppliesTitle,
                descId = SuppliesText,
                positionstatus = true,
                time = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm"),
                attachment = new[]
                {
                    new item_info { tid = 2, quanity = 500 },
                    new item_info { tid = 3, quanity = 500 },
                    new item_info { tid = Items.FuelCrate, quanity = 3 },
                    new item_info { tid = Items.SupplyBox, quanity = 1 },
                },
            }));
        }
    }
}
