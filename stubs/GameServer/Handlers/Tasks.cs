// Stands in for the game server's task book (TaskController.cs): the player's tasks and their progress,
// kept for each account.
using System.Collections.Generic;
using NetProto.Api;
using NetProto.Proto;

namespace GameServer
{
    public partial class Account
    {
        public List<task_info> tasks = new List<task_info>();
    }

    internal static class Tasks
    {
        [Handler(ENetMsgId.task_info_list_req)]
        private static void List(Session s, byte[] body)
        {
            s.Send(ENetMsgId.task_info_list_success_ack, new task_list { info = s.Account.tasks.ToArray() });
        }
    }
}
