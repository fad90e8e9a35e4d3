// Stands in for the game's server, a host that is not here: its HTTP side (version check, hot-update
// init, server list, notice, balance) and the game link (TCP), answering the client with the client's
// own message classes. It keeps each account as a JSON file under <player data>/Server/.
// The host starts it in its own process before the first frame; it can also run alone:
//     dotnet run --project stubs/GameServer -- <player content dir> <player data dir>
using System;
using System.IO;
using System.Threading;
using System.Xml;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// One running server. Handlers, tables and accounts are process-wide: one server a process at a
    /// time (Start after Stop is fine).
    /// </summary>
    public class Server
    {
        /// <summary>
        /// Every handler runs under this lock, so handlers never run at the same time.
        /// </summary>
        internal static readonly object Gate = new object();

        private readonly Http http;
        private readonly Link link;

        private Server(Settings settings, string playerDataDir)
        {
            string stateDir = Path.Combine(playerDataDir, "Server");
            Directory.CreateDirectory(stateDir);
            link = new Link(settings.Host);
            try
            {
                http = new Http(settings, stateDir, link.Port);
            }
            catch (Exception)
            {
                link.Stop();
                throw;
            }
        }

        /// <summary>
        /// The game link's TCP port (any free port; the client learns it from /burl).
        /// </summary>
        public int LinkPort
        {
            get { return link.Port; }
        }

        /// <summary>
        /// Reads the tables of contentDir/tables and the accounts of playerDataDir/Server, then listens
        /// on the address playerDataDir/StreamingAssets/ServerManager.xml names.
        /// </summary>
        public static Server Start(string contentDir, string playerDataDir)
        {
            Settings settings = Settings.Read(Path.Combine(playerDataDir, "StreamingAssets", "ServerManager.xml"));
            // Read in full before the client's first frame: the client's TextConverter keeps its lines
            // in a static field, so the two must not read tables at the same time.
            Tables.Load(Path.Combine(contentDir, "tables"));
            Accounts.Load(Path.Combine(playerDataDir, "Server"));
            Handlers.Find();
            Server server = new Server(settings, playerDataDir);
            Log("listening on " + settings.Url + " and the game link on port " + server.LinkPort);
            return server;
        }

        public void Stop()
        {
            http.Stop();
            link.Stop();
            Discipline.Stop();
        }

        internal static void Log(string line)
        {
            Console.WriteLine("GameServer: " + line);
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: GameServer <player content dir> <player data dir>");
                return 1;
            }
            Server server = Start(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]));
            ManualResetEvent stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop.Set();
            };
            Console.WriteLine("Running; Ctrl+C stops.");
            stop.WaitOne();
            server.Stop();
            return 0;
        }
    }

    /// <summary>
    /// The server entry of ServerManager.xml the client uses: Application.identifier, else "normal"
    /// (GameInit.GetCurrentServerInfo).
    /// </summary>
    internal class Settings
    {
        public string Url;
        public string Host;
        public int Port;
        public string VersionPath;
        public string ListPath;
        public string InitPath;
        public string Key;
        public string PlatformId;

        public static Settings Read(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(file);
            XmlNode entry = doc.SelectSingleNode("ServerManger/Server[@bundleID='" + Application.identifier + "']")
                ?? doc.SelectSingleNode("ServerManger/Server[@bundleID='normal']");
            if (entry == null)
            {
                throw new InvalidDataException(file + " has no server entry for " + Application.identifier + " or normal");
            }
            Settings s = new Settings();
            foreach (XmlNode param in entry.SelectNodes("Param"))
            {
                string value = ((XmlElement)param).GetAttribute("value");
                switch (((XmlElement)param).GetAttribute("key"))
                {
                    case "serverURL": s.Url = value; break;
                    case "versionPath": s.VersionPath = value; break;
                    case "listPath": s.ListPath = value; break;
                    case "initPath": s.InitPath = value; break;
                    case "encrptKey": s.Key = value; break;
                    case "platformId": s.PlatformId = value; break;
                }
            }
            Uri url = new Uri(s.Url);
            s.Host = url.Host;
            s.Port = url.Port;
            return s;
        }
    }
}
