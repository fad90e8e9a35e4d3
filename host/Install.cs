// Installing the app: what a phone does with the game's package before the first start. It lays the
// repo's player/ folder out in PlayerData as the package holds it: the data folder and the streaming
// assets as they are, each config table encrypted with the game's own EncryptClass, the asset bundles
// packed with the game's own ZipManager into AssetBundle_<n>.zip. The game's own first-run code copies
// and unpacks them into the persistent folder; nothing is written there here.
using System;
using System.Collections.Generic;
using System.IO;
using Summoner;

public static class Installer
{
    // The repo's player/ folder (one holding StreamingAssets), looked for upwards from the current
    // directory, then from this program's own folder; null when there is none.
    public static string FindPlayerFolder()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
        {
            for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "player");
                if (Directory.Exists(Path.Combine(candidate, "StreamingAssets")))
                {
                    return candidate;
                }
            }
        }
        return null;
    }

    public static bool IsInstalled(string root)
    {
        return Directory.Exists(root) && Directory.EnumerateFileSystemEntries(root).GetEnumerator().MoveNext();
    }

    // Installs player/ into root (PlayerData): Data, StreamingAssets, the tables and the bundle zips.
    public static void Install(string player, string root)
    {
        string streaming = Path.Combine(root, "StreamingAssets");
        CopyTree(Path.Combine(player, "Data"), Path.Combine(root, "Data"));
        CopyTree(Path.Combine(player, "StreamingAssets"), streaming);
        Directory.CreateDirectory(Path.Combine(root, "Persistent"));

        int tables = EncryptTables(Path.Combine(player, "tables"), streaming);
        AssetBundleInfoConfig info = JsonSerializer.UnpackJson<AssetBundleInfoConfig>(File.ReadAllText(Path.Combine(streaming, "AssetBundleInfos.json")));
        int bundles = PackBundles(Path.Combine(player, "bundles"), streaming, info.zip_count);
        Console.WriteLine("Installed the app into " + root + ": " + tables + " tables, " + bundles + " bundles in " + info.zip_count + " zip(s).");
    }

    private static void CopyTree(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    // Each plain table becomes <Name>.txt in the streaming assets, in the file format DataCenter reads.
    // The tables configinfos.json lists and the files must agree: each side's missing names are reported.
    private static int EncryptTables(string tables, string streaming)
    {
        HashSet<string> listed = new HashSet<string>();
        GameConfigInfo configs = JsonSerializer.UnpackJson<GameConfigInfo>(File.ReadAllText(Path.Combine(streaming, "configinfos.json")));
        foreach (AssetInfo asset in configs.assets)
        {
            listed.Add(asset.assetName);
        }
        int count = 0;
        foreach (string file in Directory.GetFiles(tables, "*.txt"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            if (!listed.Remove(name))
            {
                Console.WriteLine("Install: table " + name + " is not listed in configinfos.json, so the game never copies it.");
            }
            File.WriteAllText(Path.Combine(streaming, name + ".txt"), EncryptClass.Encrypt(File.ReadAllText(file), EncryptClass.GetConfigKey()));
            count++;
        }
        foreach (string name in listed)
        {
            Console.WriteLine("Install: configinfos.json lists " + name + " but player/tables/" + name + ".txt does not exist.");
        }
        return count;
    }

    // The bundle folders (and the catalog beside them) go round-robin into zipCount zips, with the
    // entry names relative to the bundles folder, as the game unpacks them into the persistent folder.
    private static int PackBundles(string bundles, string streaming, int zipCount)
    {
        if (zipCount < 1)
        {
            Console.WriteLine("Install: AssetBundleInfos.json has zip_count " + zipCount + ": no bundles are packed.");
            return 0;
        }
        List<string>[] zips = new List<string>[zipCount];
        for (int i = 0; i < zipCount; i++)
        {
            zips[i] = new List<string>();
        }
        List<string> entries = new List<string>(Directory.GetFileSystemEntries(bundles));
        entries.Sort(StringComparer.Ordinal);
        int folders = 0;
        for (int i = 0; i < entries.Count; i++)
        {
            List<string> files = zips[i % zipCount];
            if (Directory.Exists(entries[i]))
            {
                folders++;
                foreach (string file in Directory.GetFiles(entries[i], "*", SearchOption.AllDirectories))
                {
                    files.Add(Path.GetRelativePath(bundles, file).Replace('\\', '/'));
                }
            }
            else
            {
                files.Add(Path.GetFileName(entries[i]));
            }
        }
        for (int i = 0; i < zipCount; i++)
        {
            ZipManager.Create(Path.Combine(streaming, "AssetBundle_" + i + ".zip"), bundles, zips[i].ToArray());
        }
        return folders;
    }
}
