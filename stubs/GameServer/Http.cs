// Stands in for the game server's HTTP side: the version check (StartMachine.cs), the hot-update init
// (GameInit.cs), the server list (ServerController.cs), the login notice (LoginController.cs) and the
// balance call /burl that names the game link's address (AgentManager.cs). Each token is checked the
// way the client computes it; a wrong one is refused with 403. It also stands in for the passport, the
// sign-in service the registration and tourist login post to (EditLoginUI.cs), at serverURL's
// commonlogin/UserRegHandler.ashx.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Game.Config;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal class Http
    {
        // The salt AgentManager.GetAndConnRealAddr hashes the balance token with.
        private const string BalanceSalt = "BALANCE_SALT_PLACEHOLDER";
        // The passport's registration path under serverURL (EditLoginUI.Url).
        private const string RegisterPath = "commonlogin/UserRegHandler.ashx";
        // TranslationConfig texts of the passport's refusals: the client's own text for a bad form, and a name taken.
        private const int BadForm = 7140;
        private const int NameTaken = 99017;

        private readonly Settings settings;
        private readonly string stateDir;
        private readonly int linkPort;
        private readonly HttpListener listener = new HttpListener();

        public Http(Settings settings, string stateDir, int linkPort)
        {
            this.settings = settings;
            this.stateDir = stateDir;
            this.linkPort = linkPort;
            listener.Prefixes.Add(settings.Url.EndsWith("/") ? settings.Url : settings.Url + "/");
            listener.Start();
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Name = "GameServer HTTP";
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    Server.Log("HTTP " + context.Request.Url + " failed: " + e);
                    context.Response.Abort();
                }
            }
        }

        private string PathOf(string relative)
        {
            return new Uri(new Uri(settings.Url), relative ?? string.Empty).AbsolutePath;
        }

        private void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            NameValueCollection q = request.QueryString;
            NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
            string path = request.Url.AbsolutePath;
            string body = null;
            bool tokenOk = false;
            if (path == PathOf(settings.VersionPath))
            {
                // No newer version: an empty body (StartMachine ServerResponse).
                tokenOk = q["token"] == Util.Md5(q["channel"] + settings.Key + q["platformId"]);
                body = string.Empty;
            }
            else if (path == PathOf(settings.InitPath))
            {
                // No hot update: an empty body keeps the init data unset (GameInit ServerInitDataResponse).
                tokenOk = q["token"] == Util.Md5(q["channel"] + settings.Key + q["version"]);
                body = string.Empty;
            }
            else if (path == PathOf(settings.ListPath))
            {
                tokenOk = q["token"] == Util.Md5(q["pageIndex"] + settings.Key + q["pageSize"]);
                body = ServerList();
            }
            else if (path == PathOf("getNotice"))
            {
                tokenOk = q["token"] == Util.Md5(q["platform"] + settings.Key + q["platform"]);
                body = Notice();
            }
            else if (path == PathOf("burl"))
            {
                tokenOk = form["User"] != null && form["Token"] == Util.Md5(form["User"] + BalanceSalt).ToLower();
                body = new JObject(new JProperty("Url", settings.Host + ":" + linkPort)).ToString(Formatting.None);
            }
            else if (path == PathOf(RegisterPath))
            {
                // The passport takes no token; the game link checks the login that follows.
                tokenOk = true;
                body = Register(form);
            }
            int status = body == null ? 404 : tokenOk ? 200 : 403;
            if (status != 200)
            {
                Server.Log("HTTP " + request.HttpMethod + " " + request.Url + " refused with " + status);
                body = string.Empty;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// One server, this machine: the balance call goes back to this listener (ServerManager.SetServerList
        /// reads these keys; status 1 = Normal; state 0 = no provision notice).
        /// </summary>
        private string ServerList()
        {
            long started = new DateTimeOffset(Directory.GetCreationTimeUtc(stateDir)).ToUnixTimeSeconds();
            JObject server = new JObject(
                new JProperty("serverId", "1"),
                new JProperty("ip", settings.Host),
                new JProperty("startDate", started.ToString()),
                new JProperty("name", Environment.MachineName),
                new JProperty("status", "1"),
                new JProperty("port", settings.Port.ToString()),
                new JProperty("state", "0"));
            return new JArray(server).ToString(Formatting.None);
        }

        /// <summary>
        /// The passport's registration as EditLoginUI.RegisterResponse reads it. A name that no kept account
        /// and no earlier registration has, with the two passwords equal and not empty, is kept as taken
        /// (a file of its own under Server/passport) and answered with status 1 and the name; else status 0 and the
        /// refusal's text. The game link's first login of the name then creates its account.
        /// </summary>
        private string Register(NameValueCollection form)
        {
            string name = form["UserName"] ?? string.Empty;
            string password = form["UserPassword"] ?? string.Empty;
            string file = Path.Combine(stateDir, "passport", Uri.EscapeDataString(name) + ".json");
            JObject data = new JObject(new JProperty("username", name));
            lock (Server.Gate)
            {
                int refusal = name.Length == 0 || password.Length == 0 || password != form["UserRepassword"] ? BadForm
                    : Accounts.Find(name) != null || File.Exists(file) ? NameTaken : 0;
                if (refusal != 0)
                {
                    return new JObject(new JProperty("status", 0), new JProperty("error", Tables.Get<TranslationConfig>(refusal).text)).ToString(Formatting.None);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, data.ToString(Formatting.None));
            }
            return new JObject(new JProperty("status", 1), new JProperty("data", data)).ToString(Formatting.None);
        }

        /// <summary>
        /// The notice the stand-in keeps in Server/notice.txt; "{}" when it keeps none.
        /// </summary>
        private string Notice()
        {
            string file = Path.Combine(stateDir, "notice.txt");
            string text = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            return text.Length == 0 ? "{}" : new JObject(new JProperty("notice", text)).ToString(Formatting.None);
        }
    }
}
