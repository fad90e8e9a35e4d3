// Stands in for the game server's request dispatch: one handler per request id, found by reflection
// anywhere in this assembly, so each feature's file (Handlers/<Area>.cs) adds its own with no central list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NetProto.Api;

namespace GameServer
{
    /// <summary>
    /// Marks <c>static void Name(Session s, byte[] body)</c> as the handler of a request id (one method
    /// may handle several ids). Without BeforeLogin it runs only once the session has an account.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HandlerAttribute : Attribute
    {
        public HandlerAttribute(ENetMsgId id)
        {
            Id = id;
        }

        public ENetMsgId Id { get; private set; }

        public bool BeforeLogin { get; set; }
    }

    /// <summary>
    /// Marks <c>static void Name(Account a)</c> to run when an account is created, so each feature seeds
    /// its own starting state.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class NewAccountAttribute : Attribute
    {
    }

    /// <summary>
    /// Failure codes the stand-in sends; each has its text in player/tables/TranslationConfig.txt. A feature
    /// adds its own in its own file (partial).
    /// </summary>
    public static partial class Codes
    {
        public const int UnknownRequest = 99001;
        public const int NotLoggedIn = 99002;
        public const int ServerFault = 99003;
    }

    internal static class Handlers
    {
        private class Entry
        {
            public Action<Session, byte[]> Run;
            public bool BeforeLogin;
        }

        private static Dictionary<ENetMsgId, Entry> map;
        private static List<Action<Account>> seeds;

        internal static void Find()
        {
            map = new Dictionary<ENetMsgId, Entry>();
            seeds = new List<Action<Account>>();
            IEnumerable<MethodInfo> methods = typeof(Handlers).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .OrderBy(m => m.DeclaringType.FullName + "." + m.Name, StringComparer.Ordinal);
            foreach (MethodInfo method in methods)
            {
                foreach (HandlerAttribute handler in method.GetCustomAttributes<HandlerAttribute>())
                {
                    if (map.ContainsKey(handler.Id))
                    {
                        throw new InvalidOperationException("two handlers of " + handler.Id + ": " + method.DeclaringType + "." + method.Name);
                    }
                    map[handler.Id] = new Entry
                    {
                        Run = (Action<Session, byte[]>)method.CreateDelegate(typeof(Action<Session, byte[]>)),
                        BeforeLogin = handler.BeforeLogin,
                    };
                }
                if (method.IsDefined(typeof(NewAccountAttribute)))
                {
                    seeds.Add((Action<Account>)method.CreateDelegate(typeof(Action<Account>)));
                }
            }
        }

        /// <summary>
        /// Runs the [NewAccount] methods on a new account, in the order of their full names.
        /// </summary>
        internal static void Seed(Account account)
        {
            foreach (Action<Account> seed in seeds)
            {
                seed(account);
            }
        }

        /// <summary>
        /// Runs the handler of id (one handler at a time) and saves the session's account after it. An id
        /// with no handler is logged and answered with error_ack.
        /// </summary>
        internal static void Run(Session s, ENetMsgId id, byte[] body)
        {
            lock (Server.Gate)
            {
                Entry entry;
                if (!map.TryGetValue(id, out entry))
                {
                    Server.Log("no handler for request " + id + " (" + (int)id + ")");
                    s.Fail(ENetMsgId.error_ack, Codes.UnknownRequest);
                    return;
                }
                if (s.Account == null && !entry.BeforeLogin)
                {
                    Server.Log(id + " before login: refused");
                    s.Fail(ENetMsgId.error_ack, Codes.NotLoggedIn);
                    return;
                }
                try
                {
                    entry.Run(s, body);
                }
                catch (Exception e)
                {
                    Server.Log("handler of " + id + " failed: " + e);
                    s.Fail(ENetMsgId.error_ack, Codes.ServerFault);
                }
                if (s.Account != null)
                {
                    Accounts.Save(s.Account);
                }
            }
        }
    }
}
