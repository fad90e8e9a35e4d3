// Stands in for the game server's mailbox (MailController.cs): the player's mails and the raid reports
// of the home port, as the server keeps them for each account.
using System;
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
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
        /// A new commander finds the admiralty's welcome in the mailbox, unread.
        /// </summary>
        [NewAccount]
        private static void SeedWelcome(Account a)
        {
            a.mails.Add(Defaults.Fill(new mail
            {
                titleId = WelcomeTitle,
                descId = WelcomeText,
                time = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm"),
                mailHead = 1,
            }));
        }
    }
}
