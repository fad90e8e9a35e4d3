/*
 * Runs two groups of checks against code driven the way the engine drives it. LogToScreen tests
 * attach the component to a new GameObject, send lines through the Debug API, and read the
 * component's non-public fields by reflection to see what it kept, counted and switched off.
 * Extract tests build small zip archives, either on disk through MakeArchive or in memory with
 * ZipOutputStream, and hand them to ZipExtractAsyncOperation. Once Process is called, the
 * operation unpacks off the calling thread, and the tests wait by polling isDone or by yielding it
 * from a coroutine that PlayerLoop.RunFrame advances.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LogAndExtractTests
{
    // Runs a coroutine on the player loop, as a game behaviour does.
    private class Runner : MonoBehaviour
    {
    }

    /// <summary>
    /// Used only by the unknown-size test; it is still a MemoryStream, so ToArray returns what the
    /// zip writer put into it.
    /// </summary>
    private class UnseekableStream : MemoryStream
    {
        public override bool CanSeek => false;
    }

    /// <summary>
    /// Returns the component's own list by reference, not a copy, so a count taken after logging
    /// shows exactly what the component collected.
    /// </summary>
    private static IList Logs(LogToScreen.LogToScreen screen)
    {
        return (IList)typeof(LogToScreen.LogToScreen).GetField("m_logs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
    }

    /// <summary>
    /// Looks up public and non-public instance fields on the runtime type; the value comes back
    /// boxed, so compare it with a value of the field's own type (int 3, not 3L).
    /// </summary>
    private static object Read(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(target);
    }

    [Fact]
    public void LogToScreenCollectsEveryLogLineWithItsType()
    {
        PlayerLoop.Reset();
        GameObject go = new GameObject("log");
        // Adding the component is enough to start collecting: no frame is run and nothing is
        // enabled by hand before the Debug calls.
        LogToScreen.LogToScreen screen = go.AddComponent<LogToScreen.LogToScreen>();

        Debug.Log("one");
        Debug.LogWarning("two");
        Debug.LogError("three");

        IList logs = Logs(screen);
        Assert.Equal(3, logs.Count);
        // Entries keep arrival order, and each one records its own LogType next to the message.
        Assert.Equal(new object[] { "one", LogType.Log }, new[] { Read(logs[0], "log"), Read(logs[0], "type") });
        Assert.Equal(new object[] { "two", LogType.Warning }, new[] { Read(logs[1], "log"), Read(logs[1], "type") });
        Assert.Equal(new object[] { "three", LogType.Error }, new[] { Read(logs[2], "log"), Read(logs[2], "type") });
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void LogToScreenKeepsTheLatest500AndDropsTheOldest()
    {
        PlayerLoop.Reset();
        GameObject go = new GameObject("log");
        LogToScreen.LogToScreen screen = go.AddComponent<LogToScreen.LogToScreen>();

        // 502 lines against a cap of 500: "1" and "2" are dropped, so index 0 holds "3" and index
        // 499 holds "502".
        for (int i = 1; i <= 502; i++)
        {
            Debug.Log(i.ToString());
        }

        IList logs = Logs(screen);
        Assert.Equal(500, logs.Count);
        Assert.Equal("3", Read(logs[0], "log"));
        Assert.Equal("502", Read(logs[499], "log"));
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void LogToScreenCountsErrorsWarningsAndLogsWhenTheLogTabIsDrawn()
    {
        PlayerLoop.Reset();
        GameObject go = new GameObject("log");
        LogToScreen.LogToScreen screen = go.AddComponent<LogToScreen.LogToScreen>();

        Debug.Log("a");
        Debug.Log("b");
        Debug.LogWarning("c");
        Debug.LogError("d");
        // The assertion and the exception are counted with the error, which gives errorNum 3,
        // warningNum 1 and logNum 2 below.
        Debug.LogAssertion("e");
        Debug.LogException(new InvalidOperationException("f"));
        // The error opened the overlay on its log tab; the engine calls OnGUI to draw it.
        typeof(LogToScreen.LogToScreen).GetMethod("OnGUI", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screen, null);

        Assert.Equal(3, Read(screen, "errorNum"));
        Assert.Equal(1, Read(screen, "warningNum"));
        Assert.Equal(2, Read(screen, "logNum"));
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void LogToScreenOpensOnAnErrorAndThenTurnsTheGameInputOff()
    {
        PlayerLoop.Reset();
        GameObject input = new GameObject("EventSystem");
        EventSystem eventSystem = input.AddComponent<EventSystem>();
        StandaloneInputModule module = input.AddComponent<StandaloneInputModule>();
        GameObject go = new GameObject("log");
        go.AddComponent<LogToScreen.LogToScreen>();

        // A plain log and a warning leave both input components enabled.
        Debug.Log("plain");
        Debug.LogWarning("warned");
        Assert.True(eventSystem.enabled);
        Assert.True(module.enabled);

        // The error switches input off right away, with no frame run in between.
        Debug.LogError("broken");
        Assert.False(eventSystem.enabled);
        Assert.False(module.enabled);
        UnityEngine.Object.DestroyImmediate(go);
    }

    [Fact]
    public void LogToScreenStopsCollectingWhileDisabledAndListensOnceWhenEnabledAgain()
    {
        PlayerLoop.Reset();
        GameObject go = new GameObject("log");
        LogToScreen.LogToScreen screen = go.AddComponent<LogToScreen.LogToScreen>();

        // While disabled, the line is not recorded at all, and it does not reappear when the
        // component is enabled again.
        screen.enabled = false;
        Debug.Log("missed");
        screen.enabled = true;
        Debug.Log("seen");

        IList logs = Logs(screen);
        // Exactly one entry shows that enabling again added a single listener; a second listener
        // would have recorded "seen" twice.
        Assert.Single(logs);
        Assert.Equal("seen", Read(logs[0], "log"));
        UnityEngine.Object.DestroyImmediate(go);
    }

    /// <summary>
    /// Writes a two-file tree under root/src and zips it with slash-separated relative names; the
    /// source files and pack.zip stay on disk, and each caller deletes root itself.
    /// </summary>
    private static byte[] MakeArchive(string root)
    {
        Directory.CreateDirectory(Path.Combine(root, "src", "sub"));
        File.WriteAllText(Path.Combine(root, "src", "a.txt"), "alpha");
        File.WriteAllBytes(Path.Combine(root, "src", "sub", "b.bin"), new byte[] { 9, 8, 7 });
        string zip = Path.Combine(root, "pack.zip");
        ZipManager.Create(zip, Path.Combine(root, "src"), "a.txt", "sub/b.bin");
        return File.ReadAllBytes(zip);
    }

    /// <summary>
    /// Starts the extraction, then resumes only once the operation stops asking to keep waiting,
    /// and then raises the flag the test polls.
    /// </summary>
    private static IEnumerator Wait(ZipExtractAsyncOperation op, bool[] finished)
    {
        op.Process();
        yield return op;
        finished[0] = true;
    }

    [Fact]
    public void ExtractOperationUnpacksOnTheLoopAndEndsDoneAtFullProgress()
    {
        PlayerLoop.Reset();
        // Each test unpacks into its own random temp folder, so tests never share output paths.
        string root = Path.Combine(Path.GetTempPath(), "zipop-" + Path.GetRandomFileName());
        try
        {
            MakeArchive(root);
            ZipExtractAsyncOperation op = new ZipExtractAsyncOperation(Path.Combine(root, "pack.zip"), Path.Combine(root, "dest"));
            // Before Process is called, the operation reports not done, progress 0 and still
            // waiting.
            Assert.False(op.isDone);
            Assert.Equal(0f, op.process);
            Assert.True(op.keepWaiting);

            bool[] finished = { false };
            new GameObject("runner").AddComponent<Runner>().StartCoroutine(Wait(op, finished));
            // Allows up to 300 frames with a 5 ms sleep between them, about 1.5 s, and stops early
            // once the coroutine has finished.
            for (int frame = 0; frame < 300 && !finished[0]; frame++)
            {
                PlayerLoop.RunFrame();
                System.Threading.Thread.Sleep(5);
            }

            Assert.True(finished[0]);
            Assert.True(op.isDone);
            Assert.False(op.keepWaiting);
            // Progress ends at exactly 1 once the operation is done.
            Assert.Equal(1f, op.process);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(root, "dest", "a.txt")));
            Assert.Equal(new byte[] { 9, 8, 7 }, File.ReadAllBytes(Path.Combine(root, "dest", "sub", "b.bin")));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ExtractOperationSkipsAnEntryThatPointsOutsideTheFolder()
    {
        PlayerLoop.Reset();
        string root = Path.Combine(Path.GetTempPath(), "zipop-" + Path.GetRandomFileName());
        try
        {
            Directory.CreateDirectory(root);
            // The first entry, "../escape.txt", would land in root beside dest if its path were
            // followed.
            MemoryStream ms = new MemoryStream();
            using (ZipOutputStream zos = new ZipOutputStream(ms))
            {
                // Keeps the MemoryStream open after the zip writer is disposed, so ToArray can
                // still read the finished archive.
                zos.IsStreamOwner = false;
                byte[] outside = { 1 };
                zos.PutNextEntry(new ZipEntry("../escape.txt") { Size = 1 });
                zos.Write(outside, 0, 1);
                byte[] inside = { 2, 3 };
                zos.PutNextEntry(new ZipEntry("in.txt") { Size = 2 });
                zos.Write(inside, 0, 2);
            }
            string dest = Path.Combine(root, "dest");
            ZipExtractAsyncOperation op = new ZipExtractAsyncOperation(ms.ToArray(), dest);

            op.Process();
            // No player-loop frames are run here: isDone turns true off the loop, and the test
            // polls it for up to 2 s.
            for (int i = 0; i < 400 && !op.isDone; i++)
            {
                System.Threading.Thread.Sleep(5);
            }

            Assert.True(op.isDone);
            // The escaping entry is not written, yet in.txt still is, so skipping one entry does
            // not stop the ones after it.
            Assert.False(File.Exists(Path.Combine(root, "escape.txt")));
            Assert.Equal(new byte[] { 2, 3 }, File.ReadAllBytes(Path.Combine(dest, "in.txt")));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ExtractOperationUnpacksAnEntryOfUnknownSizeAndEndsDone()
    {
        string root = Path.Combine(Path.GetTempPath(), "zipop-" + Path.GetRandomFileName());
        try
        {
            // Written to a stream that cannot seek, the entry header has no size (it follows the data).
            MemoryStream ms = new UnseekableStream();
            using (ZipOutputStream zos = new ZipOutputStream(ms))
            {
                zos.IsStreamOwner = false;
                zos.PutNextEntry(new ZipEntry("a.txt"));
                zos.Write(new byte[] { 5, 6, 7 }, 0, 3);
            }
            ZipExtractAsyncOperation op = new ZipExtractAsyncOperation(ms.ToArray(), Path.Combine(root, "dest"));

            op.Process();
            for (int i = 0; i < 400 && !op.isDone; i++)
            {
                System.Threading.Thread.Sleep(5);
            }

            Assert.True(op.isDone);
            // Progress still reaches 1 even though the entry header carried no size.
            Assert.Equal(1f, op.process);
            Assert.Equal(new byte[] { 5, 6, 7 }, File.ReadAllBytes(Path.Combine(root, "dest", "a.txt")));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void TwoExtractOperationsAtOnceEachWriteTheirOwnBytes()
    {
        string root = Path.Combine(Path.GetTempPath(), "zipop-" + Path.GetRandomFileName());
        try
        {
            ZipExtractAsyncOperation[] ops = new ZipExtractAsyncOperation[2];
            byte[][] data = new byte[2][];
            for (int n = 0; n < 2; n++)
            {
                // Each archive holds 1 << 21 = 2,097,152 random bytes from seeds 0 and 1, so the
                // two payloads differ and any mixing between the operations would show in the file
                // compare.
                data[n] = new byte[1 << 21];
                new System.Random(n).NextBytes(data[n]);
                MemoryStream ms = new MemoryStream();
                using (ZipOutputStream zos = new ZipOutputStream(ms))
                {
                    zos.IsStreamOwner = false;
                    zos.PutNextEntry(new ZipEntry("big.bin") { Size = data[n].Length });
                    zos.Write(data[n], 0, data[n].Length);
                }
                ops[n] = new ZipExtractAsyncOperation(ms.ToArray(), Path.Combine(root, "dest" + n));
            }

            ops[0].Process();
            ops[1].Process();
            // Polls for up to 2000 × 5 ms = 10 s for both operations to finish.
            for (int i = 0; i < 2000 && !(ops[0].isDone && ops[1].isDone); i++)
            {
                System.Threading.Thread.Sleep(5);
            }

            Assert.True(ops[0].isDone && ops[1].isDone);
            Assert.Equal(data[0], File.ReadAllBytes(Path.Combine(root, "dest0", "big.bin")));
            Assert.Equal(data[1], File.ReadAllBytes(Path.Combine(root, "dest1", "big.bin")));
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ExtractOperationOnABrokenArchiveNeverReportsDone()
    {
        PlayerLoop.Reset();
        string root = Path.Combine(Path.GetTempPath(), "zipop-" + Path.GetRandomFileName());
        try
        {
            byte[] archive = MakeArchive(root);
            // Cut inside the first entry's data (its header is 30 bytes and the name 5): reading it fails on
            // the worker.
            byte[] broken = new byte[40];
            // 30 header bytes plus the 5-byte name "a.txt" reach byte 35, so keeping 40 leaves
            // only 5 bytes of the first entry's data.
            Array.Copy(archive, broken, broken.Length);
            ZipExtractAsyncOperation op = new ZipExtractAsyncOperation(broken, Path.Combine(root, "dest"));

            op.Process();
            // A fixed wait rather than polling, because the operation is not expected to finish: a
            // coroutine yielding it would never resume.
            System.Threading.Thread.Sleep(300);

            Assert.False(op.isDone);
            Assert.True(op.keepWaiting);
            // Progress stays below 1 after the failure, so it cannot be read as completion.
            Assert.NotEqual(1f, op.process);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }

    [Fact]
    public void ExtractSingleEntryFromBytesFindsItByExactNameOrGivesNull()
    {
        string root = Path.Combine(Path.GetTempPath(), "zipone-" + Path.GetRandomFileName());
        try
        {
            byte[] archive = MakeArchive(root);
            byte[] file;

            // The name must match the stored entry exactly, forward slash included.
            ZipManager.Extract(archive, "sub/b.bin", out file);
            Assert.Equal(new byte[] { 9, 8, 7 }, file);

            // A name that differs only in case finds nothing, and the result is null rather than
            // an exception.
            ZipManager.Extract(archive, "SUB/B.BIN", out file);
            Assert.Null(file);
        }
        finally
        {
            Directory.Delete(root, true);
        }
    }
}
