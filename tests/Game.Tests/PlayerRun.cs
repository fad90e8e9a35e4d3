using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Game.Config;
using Newtonsoft.Json.Linq;
using Xunit;

// Runs the host the way a player starts the app, for tests: a fresh folder with the app installed
// from player/, the installed ServerManager.xml pointed at a free port of this machine, then the host
// as a child process (fresh game singletons each run) with a touch file, its console output returned.
public static class PlayerRun
{
    // A new working folder with the app installed in PlayerData and its own server port.
    public static string Install()
    {
        string dir = Path.Combine(Path.GetTempPath(), "player-run-" + Guid.NewGuid().ToString("N"));
        string root = Path.Combine(dir, "PlayerData");
        Installer.Install(Installer.FindPlayerFolder(), root);
        string xml = Path.Combine(root, "StreamingAssets", "ServerManager.xml");
        File.WriteAllText(xml, Regex.Replace(File.ReadAllText(xml), @"//127\.0\.0\.1:\d+/", "//127.0.0.1:" + FreePort() + "/"));
        return dir;
    }

    // Installs, runs at most frames frames with the touch commands (one a line), removes the folder;
    // the output.
    public static string Run(int frames, params string[] touches)
    {
        string dir = Install();
        try
        {
            return Run(dir, frames, touches);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    // Runs the host in dir (installed by Install, maybe run before) with the touch commands.
    public static string Run(string dir, int frames, params string[] touches)
    {
        string touchFile = Path.Combine(dir, "touches.txt");
        File.WriteAllLines(touchFile, touches);
        ProcessStartInfo start = new ProcessStartInfo("dotnet");
        start.ArgumentList.Add(HostDll());
        start.ArgumentList.Add(frames.ToString());
        start.ArgumentList.Add(touchFile);
        start.WorkingDirectory = dir;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        using (Process host = Process.Start(start))
        {
            var output = host.StandardOutput.ReadToEndAsync();
            var errors = host.StandardError.ReadToEndAsync();
            if (!host.WaitForExit(240000))
            {
                host.Kill(true);
            }
            return output.Result + errors.Result;
        }
    }

    // Reads the named tables of player/tables into the game's DataCenter.
    public static void ReadTables(params string[] names)
    {
        string tables = Path.Combine(Installer.FindPlayerFolder(), "tables");
        foreach (string name in names)
        {
            DataCenter.Instance.ReadConfig(name, File.ReadAllText(Path.Combine(tables, name + ".txt")));
        }
    }

    // The touches of the account login (EditLoginUI) and the server's confirm (ServiceUI).
    public static string[] Login(string name)
    {
        return new[]
        {
            "until EditLoginUI/LoginPanel/BtnLogin 60",
            "type EditLoginUI/LoginPanel/UserName/Input " + name,
            "type EditLoginUI/LoginPanel/Key/Input secret",
            "click EditLoginUI/LoginPanel/BtnLogin",
            "wait 1s",
            "click ServiceUI/Handle/ConfirmBtn",
        };
    }

    // Logs in as a new player in dir, creates the role, and keeps the account as past the tutorial
    // with today signed in; the kept account file.
    public static string NewPlayerPastTheTutorial(string dir, string name, string nickname)
    {
        Run(dir, 3000, Login(name).Concat(new[]
        {
            "until CreatRoleUI/Panel/SetName/ConfirmBtn 20",
            "type CreatRoleUI/Panel/SetName/Input " + nickname,
            "click CreatRoleUI/Panel/SetName/ConfirmBtn",
            "wait 2s",
        }).ToArray());
        string file = Path.Combine(dir, "PlayerData", "Server", name + ".json");
        JObject account = JObject.Parse(File.ReadAllText(file));
        Assert.True((bool)account["roleCreated"]);
        account["user"]["basic"]["guide_node"] = new JArray(1, 2, 3, 119);
        account["user"]["check_info"]["checkInDays"] = new JArray(Enumerable.Range(101, 7));
        File.WriteAllText(file, account.ToString());
        return file;
    }

    // Logs the kept account into the hub, then runs the touches; the output.
    public static string InTheHub(string dir, string name, params string[] touches)
    {
        string[] hub = { "until CampUI/Btn_down/Btn_port 30", "wait 1s" };
        return Run(dir, 20000, Login(name).Concat(hub).Concat(touches).ToArray());
    }

    // The screens a run printed, in order.
    public static string[] Screens(string output)
    {
        return output.Split("=== screen:").Skip(1).Select(s => s.Split("=== end of screen")[0]).ToArray();
    }

    private static int FreePort()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // The host's own build beside this test build: host/bin/<configuration>/<framework>/Host.dll.
    private static string HostDll()
    {
        DirectoryInfo tfm = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        DirectoryInfo config = tfm.Parent;
        string repo = Path.GetDirectoryName(Installer.FindPlayerFolder());
        return Path.Combine(repo, "host", "bin", config.Name, tfm.Name, "Host.dll");
    }
}
