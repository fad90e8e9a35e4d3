// Stands in for the game server's HTTP side: the version check (StartMachine.cs), the hot-update init
// (GameInit.cs), the server list (ServerController.cs), the login notice (LoginController.cs) and the
// balance call /burl that names the game link's address (AgentManager.cs). Each token is checked the
// way the client computes it; a wrong one is refused with 403.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal class Http
    {
        // The salt AgentManager.GetAndConnRealAddr hashes the balance token with.
        private const string BalanceSalt = "BALANCE_SALT_PLACEHOLDER";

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
                NameValueCollection form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd());
                tokenOk = form["User"] != null && form["Token"] == Util.Md5(form["User"] + BalanceSalt).ToLower();
                body = new JObject(new JProperty("Url", settings.Host + ":" + linkPort)).ToString(Formatting.None);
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
