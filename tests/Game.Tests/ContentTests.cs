/*
 * Each test gets a unique temporary root holding data, persistent and streaming folders, which are
 * registered with PlayerLoop.SetFolders. Tests write bundle folders, manifests and JSON lists into
 * these folders, drive a loader, then check the returned objects and the reference counts of the
 * loaded bundles. Asynchronous work is advanced by calling PlayerLoop.RunFrame a bounded number of
 * times until a callback flag flips. Dispose clears the singletons that the loaders share, then
 * deletes the root, so no test sees assets or folders from another. StartAssetObtainer must run
 * before any Summoner.AssetManager load.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading.Tasks;
using Game.Story;
using UnityEngine;
using Xunit;

// The game's content loading (catalog + bundles, Resources-style bundle paths, story trees, shipped
// version lists) over the engine stand-in's folders on disk.
public class ContentTests : IDisposable
{
    // The catalog AssetObtainer reads from persistentDataPath/assetinfos.json. The bundle of an entry
    // is the folder of pathInEditor without separators, lower case ("Assets/Story/x" -> "assetsstory").
    private const string Catalog = "{\"assets\":["
        + "{\"Name\":\"Prologue\",\"assetName\":\"prologue\",\"type\":\"UnityEngine.TextAsset\",\"pathInEditor\":\"Assets/Story/Prologue.bytes\"},"
        + "{\"Name\":\"Story01\",\"assetName\":\"story01\",\"type\":\"UnityEngine.TextAsset\",\"pathInEditor\":\"Assets/Story/Story01.bytes\"},"
        + "{\"Name\":\"Lost\",\"assetName\":\"lost\",\"type\":\"UnityEngine.TextAsset\",\"pathInEditor\":\"Assets/Story/Lost.bytes\"},"
        + "{\"Name\":\"Ship\",\"assetName\":\"ship\",\"type\":\"UnityEngine.GameObject\",\"pathInEditor\":\"Assets/Prefabs/Ship.prefab\"}]}";

    private const string ShipView = "{\"name\":\"Ship\",\"components\":[\"UnityEngine.AudioSource\"],\"children\":[{\"name\":\"Hull\"}]}";

    private readonly string m_root;
    private readonly string m_persistent;
    private readonly string m_streaming;

    public ContentTests()
    {
        PlayerLoop.Reset();
        // A Guid in the folder name gives each test its own root, so runs never share files.
        m_root = Path.Combine(Path.GetTempPath(), "content-tests-" + Guid.NewGuid().ToString("N"));
        m_persistent = Path.Combine(m_root, "persistent");
        m_streaming = Path.Combine(m_root, "streaming");
        Directory.CreateDirectory(Path.Combine(m_root, "data"));
        Directory.CreateDirectory(m_persistent);
        Directory.CreateDirectory(m_streaming);
        // The folders are passed in the order data, persistent, streaming.
        PlayerLoop.SetFolders(Path.Combine(m_root, "data"), m_persistent, m_streaming);
    }

    public void Dispose()
    {
        // Teardown order: release the loaded assets and bundles first, then drop the singletons,
        // then reset the loop and folders, and only then delete the files.
        Summoner.AssetManager.UnloadUnuse();
        // This sets the private static _instance to null, so the next test's StartAssetObtainer
        // cannot reuse an obtainer built against this test's deleted folders.
        typeof(Summoner.AssetObtainer).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ResourceManager.UnloadAllAsset();
        AssetUtil.Instance.Clear();
        PlayerLoop.Reset();
        PlayerLoop.SetFolders(null, null, null);
        Directory.Delete(m_root, true);
    }

    private void Write(string relativePath, string text)
    {
        // Paths are relative to the persistent folder, and any missing parent folders are created
        // first.
        string path = Path.Combine(m_persistent, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
    }

    // The bundles AssetObtainer's catalog names, the manifest bundle, then the game's start up to
    // the coroutine manager and AssetManager.Init as LoadAssetsMachine calls it.
    private void StartAssetObtainer()
    {
        // The manifest maps each bundle name to its dependency bundles: assetsprefabs and ship
        // both depend on shared, and assetsstory has none.
        Write("StreamingAssets/AssetBundleManifest", "{\"assetsprefabs\":[\"shared\"],\"ship\":[\"shared\"],\"assetsstory\":[]}");
        Write("assetinfos.json", Catalog);
        // Only Prologue gets a file. The catalog's Lost entry has no file in assetsstory, and
        // Story01 is written only by the story test before it calls this helper.
        Write("assetsstory/Prologue.bytes", "chapter one");
        // The view file gives the prefab's name, components and children. It is written into two
        // bundles: assetsprefabs, which the catalog path names, and ship, which LoadFunction names
        // after the asset.
        Write("assetsprefabs/Ship.view.json", ShipView);
        Write("ship/Ship.view.json", ShipView);
        Write("shared/readme.txt", "shared bundle");

        // One frame runs after adding ClientMain so that its start-up runs before Init.
        new GameObject("ClientMain").AddComponent<ClientMain>();
        PlayerLoop.RunFrame();
        bool ready = false;
        // Init completes through a callback. Up to 10 frames are run, and the assertion fails if
        // it has not finished by then.
        Summoner.AssetManager.Init(() => ready = true);
        for (int i = 0; i < 10 && !ready; i++)
        {
            PlayerLoop.RunFrame();
        }
        Assert.True(ready);
    }

    private static int References(string bundleName)
    {
        string error;
        Summoner.LoadedAssetBundle bundle = Summoner.AssetBundleManager.Instance.GetLoadedAssetBundle(bundleName, out error);
        // This gives 0 for a bundle that is not loaded, so 0 after an unload also covers a bundle
        // that was removed entirely.
        return bundle != null ? bundle.m_ReferencedCount : 0;
    }

    [Fact]
    public void TextAssetLoadsFromItsCatalogBundleOnceAndIsThenServedFromTheCache()
    {
        StartAssetObtainer();

        TextAsset first = Summoner.AssetManager.LoadTextAssetSync("Prologue");
        // The file is rewritten between the two loads. The second result is the same object with
        // the old text, so it came from the cache and not from disk.
        File.WriteAllText(Path.Combine(m_persistent, "assetsstory/Prologue.bytes"), "rewritten");
        TextAsset second = Summoner.AssetManager.LoadTextAssetSync("Prologue");

        Assert.Equal("chapter one", first.text);
        Assert.Same(first, second);
        // There is one reference despite two loads, so a cache hit does not add to the bundle's
        // count.
        Assert.Equal(1, References("assetsstory"));
        // A name the catalog lacks, and a catalog name whose file is not in its bundle.
        Assert.Null(Summoner.AssetManager.LoadTextAssetSync("Epilogue"));
        Assert.Null(Summoner.AssetManager.LoadTextAssetSync("Lost"));
    }

    [Fact]
    public void PrefabComesBackAsAnInstanceWithItsBundleDependencyLoadedAndUnloadReleasesBoth()
    {
        StartAssetObtainer();

        GameObject ship = Summoner.AssetManager.LoadGameObjectSync("Ship");

        // "(Clone)" shows the caller gets a new instance built from the view file, not the loaded
        // asset itself.
        Assert.Equal("Ship(Clone)", ship.name);
        Assert.NotNull(ship.GetComponent<AudioSource>());
        Assert.Equal("Hull", ship.transform.GetChild(0).name);
        // Loading the prefab counts one reference on its bundle and one on the dependency, shared.
        Assert.Equal(1, References("assetsprefabs"));
        Assert.Equal(1, References("shared"));
        // A text asset is no GameObject: null.
        Assert.Null(Summoner.AssetManager.LoadGameObjectSync("Prologue"));

        // Unloading by catalog name brings both counts back to 0.
        Summoner.AssetManager.Unload("Ship");

        Assert.Equal(0, References("assetsprefabs"));
        Assert.Equal(0, References("shared"));
    }

    [Fact]
    public void SyncBundleLoadsCountEveryReferenceOfTheBundleAndItsDependencies()
    {
        StartAssetObtainer();
        Summoner.AssetBundleManager manager = Summoner.AssetBundleManager.Instance;

        // Unlike the cached asset load above, each direct bundle load counts again, both on the
        // bundle and on its dependency.
        AssetBundle first = manager.LoadAssetBundleSync("assetsprefabs");
        AssetBundle second = manager.LoadAssetBundleSync("assetsprefabs");

        Assert.Same(first, second);
        Assert.True(first.Contains("Ship"));
        Assert.Equal(2, References("assetsprefabs"));
        Assert.Equal(2, References("shared"));

        // One unload removes one reference from the bundle and one from each dependency.
        manager.UnloadAssetBundle("assetsprefabs");

        Assert.Equal(1, References("assetsprefabs"));
        Assert.Equal(1, References("shared"));
    }

    [Fact]
    public void LoadFunctionLoadsABundleAsynchronouslyWithItsDependencyAndHandsOverAnInstance()
    {
        StartAssetObtainer();
        object loaded = null;
        // missing starts as a marker string because the expected callback value is null, which
        // could not be told apart from "not yet called".
        object missing = "not called";
        Summoner.LoadMission ship = new Summoner.LoadMission { name = "Ship", assetname = "Ship", type = "UnityEngine.GameObject" };
        Summoner.LoadMission lost = new Summoner.LoadMission { name = "Nowhere", assetname = "Nowhere", type = "UnityEngine.TextAsset" };

        Summoner.LoadFunction.instance.LoadBundleAsync(ship, o => loaded = o);
        Summoner.LoadFunction.instance.LoadBundleAsync(lost, o => missing = o);
        // The loop runs until both callbacks have fired, for at most 10 frames.
        for (int i = 0; i < 10 && (loaded == null || "not called".Equals(missing)); i++)
        {
            PlayerLoop.RunFrame();
        }

        GameObject instance = Assert.IsType<GameObject>(loaded);
        Assert.Equal("Ship(Clone)", instance.name);
        Assert.Equal(1, References("ship"));
        Assert.Equal(1, References("shared"));
        // The bundle "nowhere" has no folder: the request fails and the callback gets no asset.
        Assert.Null(missing);
        string error;
        // For a bundle that failed to load, the lookup gives null and sets the error out
        // parameter.
        Assert.Null(Summoner.AssetBundleManager.Instance.GetLoadedAssetBundle("nowhere", out error));
        Assert.NotNull(error);

        Summoner.AssetBundleManager.Instance.UnloadAssetBundle("ship");

        Assert.Equal(0, References("ship"));
        Assert.Equal(0, References("shared"));
    }

    [Fact]
    public void StoryNodeTreeSavedWithBinaryFormatterReachesTheStoryController()
    {
        StoryNode root = new StoryNode { type = Enum_Story_Type.None, autoPlay = true, delayTime = 300f };
        StoryNode child = new StoryNode { type = Enum_Story_Type.None };
        // Parent and child point at each other, so the serialized graph holds a cycle.
        child.parent = root;
        root.childNodeList.Add(child);
        using (MemoryStream stream = new MemoryStream())
        {
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, root);
#pragma warning restore SYSLIB0011
            Directory.CreateDirectory(Path.Combine(m_persistent, "assetsstory"));
            // Story01 is in the catalog under assetsstory. Its file is written before
            // StartAssetObtainer, which writes only Prologue and so leaves this file in place.
            File.WriteAllBytes(Path.Combine(m_persistent, "assetsstory/Story01.bytes"), stream.ToArray());
        }
        StartAssetObtainer();
        // The static flag is cleared first, so the assertion below can only pass if ReadNode set
        // it.
        StoryController.startDelay = false;

        StoryManager.Instance.ReadNode("Story01");

        // RecursionNode arms the autoplay delay of a node whose autoPlay flag is set.
        Assert.True(StoryController.startDelay);
        // The flag is static, so it is cleared again for the tests that follow.
        StoryController.startDelay = false;
    }

    [Fact]
    public void ResourceManagerLoadsAPrefabFromItsPathBundleCountsCacheHitsAndUnloadsAtZero()
    {
        // ResourceManager reads its own manifest. Its keys are lower-case paths with forward
        // slashes, and prefabs/ship/cruiser depends on shared/mat.
        Write("AssetsResources/AssetsResources/AssetBundleManifest", "{\"prefabs/ship/cruiser\":[\"shared/mat\"]}");
        Write("AssetsResources/prefabs/ship/cruiser/Cruiser.view.json", "{\"name\":\"Cruiser\"}");
        Write("AssetsResources/shared/mat/readme.txt", "materials");
        Write("AssetsResources/config/empty/readme.txt", "no config here");

        UnityEngine.Object first = ResourceManager.LoadPrefab("Prefabs\\Ship\\Cruiser");
        // A backslash, mixed-case path and a forward-slash path reach the same cached object, so
        // asset paths are normalised before lookup.
        UnityEngine.Object second = ResourceManager.LoadPrefab("Prefabs/Ship/Cruiser");

        Assert.Equal("Cruiser", first.name);
        Assert.Same(first, second);
        // The loaded bundle is named by the last folder of its path.
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "cruiser");
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "mat");
        // No such bundle; and a text asset missing from an existing bundle.
        Assert.Null(ResourceManager.LoadPrefab("Prefabs/Ship/Nothing"));
        Assert.Null(ResourceManager.LoadAsset("Config/Empty", typeof(TextAsset), ".txt"));

        // The prefab was loaded twice, so the first unload leaves the bundle loaded. The second
        // unload reaches zero and removes it along with its dependency.
        ResourceManager.UnloadAsset("Prefabs/Ship/Cruiser", true);
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "cruiser");
        ResourceManager.UnloadAsset("Prefabs/Ship/Cruiser", true);

        Assert.DoesNotContain(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "cruiser");
        Assert.DoesNotContain(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "mat");
    }

    [Fact]
    public void AssetUtilPutsTheCategoryFolderBeforeTheNameAndUnloadsAWholeCategory()
    {
        // An empty manifest means the prefab bundle has no dependencies.
        Write("AssetsResources/AssetsResources/AssetBundleManifest", "{}");
        // BuildImage puts the category folder ugui/texturepackers/common/buildimage before the
        // name folder, dock.
        Write("AssetsResources/ugui/texturepackers/common/buildimage/dock/Dock.view.json", "{\"name\":\"Dock\"}");

        GameObject dock = AssetUtil.Instance.LoadPrefab("Dock", EnumAssetType.BuildImage);

        Assert.Equal("Dock", dock.name);
        // Asking for "null" gives null.
        Assert.Null(AssetUtil.Instance.LoadPrefab("null", EnumAssetType.BuildImage));
        Assert.Contains(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "dock");

        // Unloading by category unloads the bundles loaded for that category.
        AssetUtil.Instance.UnLoadByType(EnumAssetType.BuildImage);

        Assert.DoesNotContain(AssetBundle.GetAllLoadedAssetBundles(), b => b.name == "dock");
    }

    [Fact]
    public void ShippedListsNewerThanTheLocalOnesAskForAnUpgrade()
    {
        // Each check on a fresh AssetsManager, as each launch of the game makes one.
        Func<string, string, string, string, bool?> check = (shippedConfig, localConfig, shippedAssets, localAssets) =>
        {
            // Each check writes the shipped lists into streaming and deletes the local lists from
            // persistent. It rewrites a local list only when one is given, so a null leaves that
            // file absent. The check returns the callback's answer, or null if the callback does
            // not fire within 10 frames.
            PlayerLoop.Reset();
            File.WriteAllText(Path.Combine(m_streaming, "configinfos.json"), "{\"version\":\"" + shippedConfig + "\",\"assets\":[]}");
            File.WriteAllText(Path.Combine(m_streaming, "AssetBundleInfos.json"), "{\"version\":\"" + shippedAssets + "\",\"assets\":{}}");
            File.Delete(Path.Combine(m_persistent, "configinfos.json"));
            File.Delete(Path.Combine(m_persistent, "AssetBundleInfos.json"));
            if (localConfig != null)
            {
                File.WriteAllText(Path.Combine(m_persistent, "configinfos.json"), "{\"version\":\"" + localConfig + "\",\"assets\":[]}");
            }
            if (localAssets != null)
            {
                File.WriteAllText(Path.Combine(m_persistent, "AssetBundleInfos.json"), "{\"version\":\"" + localAssets + "\",\"assets\":{}}");
            }
            bool? result = null;
            // The callback is set before CheckAssets so that no answer is missed.
            AssetsManager.Instance.OnHasUpgradeCallback = r => result = r;
            AssetsManager.Instance.CheckAssets();
            for (int i = 0; i < 10 && result == null; i++)
            {
                PlayerLoop.RunFrame();
            }
            return result;
        };

        // Versions compare as numbers: "10" is newer than "9".
        Assert.Equal(true, check("10", "9", "3", "3"));
        // Both pairs of versions are equal, so no upgrade is asked for.
        Assert.Equal(false, check("10", "10", "3", "3"));
        // The config versions are equal but the shipped asset list is newer, which is enough to
        // ask for an upgrade.
        Assert.Equal(true, check("10", "10", "4", "3"));
        // Both shipped lists are older than the local ones, so no upgrade is asked for.
        Assert.Equal(false, check("9", "10", "3", "4"));
        // First run: nothing local yet.
        Assert.Equal(true, check("1", null, "1", null));
    }

    [Fact]
    public void UpdateCheckSumsTheSizesOfChangedFilesOfRemoteListsWithANewerVersion()
    {
        // Binding port 0 lets the system pick a free port. The listener is stopped so that
        // HttpListener can take that port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string host = "http://127.0.0.1:" + port + "/";
        HttpListener server = new HttpListener();
        server.Prefixes.Add(host);
        server.Start();
        // The background loop answers three paths and gives 404 with an empty body for any other.
        // It ends when GetContext throws after the server is stopped.
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = server.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string path = context.Request.Url.AbsolutePath;
                // The served paths show what the client fetches after /init: the config list under
                // url/cfgVersion, which is res/12, and the bundle list under url/resVersion, which
                // is res/8.
                string body = path == "/init"
                    ? "{\"operatorId\":\"1\",\"id\":\"1\",\"resVersion\":\"8\",\"cfgVersion\":\"12\",\"url\":\"" + host + "res\"}"
                    : path == "/res/12/configinfos.json"
                        ? "{\"version\":\"12\",\"assets\":[{\"assetName\":\"item\",\"Md5\":\"a\",\"abSize\":100},"
                            + "{\"assetName\":\"ship\",\"Md5\":\"b\",\"abSize\":200},{\"assetName\":\"map\",\"Md5\":\"c\",\"abSize\":50}]}"
                        : path == "/res/8/AssetBundleInfos.json"
                            ? "{\"version\":\"8\",\"assets\":{\"ui\":{\"abSize\":1000,\"hash\":\"h1\"},"
                                + "\"fx\":{\"abSize\":3000,\"hash\":\"h2\"},\"sea\":{\"abSize\":400,\"hash\":\"h3\"}}}"
                            : null;
                context.Response.StatusCode = body != null ? 200 : 404;
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        });
        try
        {
            // The server file in streaming gives the base URL and the init path for bundleID
            // "normal". The root tag's spelling is kept as written.
            File.WriteAllText(Path.Combine(m_streaming, "ServerManager.xml"),
                "<ServerManger><Server bundleID=\"normal\"><Param key=\"serverURL\" value=\"" + host + "\"/>"
                + "<Param key=\"initPath\" value=\"init\"/></Server></ServerManger>");
            // An HttpManager component is added before GameInit runs.
            new GameObject("HttpManager").AddComponent<Game.Http.HttpManager>();
            bool serverInfoRead = false;
            GameInit.Instance.Initiallze(() => serverInfoRead = true);
            for (int i = 0; i < 10 && !serverInfoRead; i++)
            {
                PlayerLoop.RunFrame();
            }
            ulong? updateSize = null;
            bool completed = false;
            // Both events are subscribed once. Each check clears the two flags before calling
            // TryCheckUpdate again.
            Summoner.UpdateFeature.Instance.onHasUpdate += size => updateSize = size;
            Summoner.UpdateFeature.Instance.onCompleted += () => completed = true;
            Func<string, string, bool> check = (localConfig, localAssets) =>
            {
                File.WriteAllText(Path.Combine(m_persistent, "configinfos.json"), localConfig);
                File.WriteAllText(Path.Combine(m_persistent, "AssetBundleInfos.json"), localAssets);
                updateSize = null;
                completed = false;
                Summoner.UpdateFeature.Instance.TryCheckUpdate();
                // HTTP responses arrive on another thread, so each frame sleeps 2 ms, for at most
                // 500 frames.
                for (int i = 0; i < 500 && updateSize == null && !completed; i++)
                {
                    System.Threading.Thread.Sleep(2);
                    PlayerLoop.RunFrame();
                }
                return completed;
            };

            // Local lists one version behind: "item" and "ui" are unchanged, "ship" and "fx" changed,
            // "map" and "sea" are new: 200 + 50 + 3000 + 400.
            Assert.False(check(
                "{\"version\":\"11\",\"assets\":[{\"assetName\":\"item\",\"Md5\":\"a\"},{\"assetName\":\"ship\",\"Md5\":\"old\"}]}",
                "{\"version\":\"7\",\"assets\":{\"ui\":{\"hash\":\"h1\"},\"fx\":{\"hash\":\"old\"}}}"));
            // A newer remote version reports an update size and does not complete.
            Assert.Equal(3650UL, updateSize);
            // Same versions: nothing to fetch, whatever the hashes say.
            Assert.True(check(
                "{\"version\":\"12\",\"assets\":[{\"assetName\":\"ship\",\"Md5\":\"old\"}]}",
                "{\"version\":\"8\",\"assets\":{\"fx\":{\"hash\":\"old\"}}}"));
            // With nothing to fetch, the check completes and no size is reported.
            Assert.Null(updateSize);
        }
        finally
        {
            // Stopping the listener makes the pending GetContext throw, which ends the serving
            // task.
            server.Stop();
            server.Close();
        }
    }
}
