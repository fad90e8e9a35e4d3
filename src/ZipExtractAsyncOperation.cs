/*
 * Extracts a zip archive, given as bytes or a file path, into a folder on a thread-pool task, and
 * lets a Unity coroutine wait by yielding the object. The constructor opens the source stream.
 * Process starts Extract on a task, and a continuation then marks the operation done and closes
 * the stream. Extract updates process from the archive stream's position while copying each entry,
 * and skips any entry whose path resolves outside the destination folder. Process must be called,
 * or keepWaiting stays true.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;

public sealed class ZipExtractAsyncOperation : CustomYieldInstruction
{
    private Stream srcZipStream;
    private string destFolder;
    private Action async;
    public ZipExtractAsyncOperation(byte[] srcZipFile, string destFolder)
    {
        srcZipStream = new MemoryStream(srcZipFile);
        this.destFolder = destFolder;
        isDone = false;
        process = 0f;
    }

    public ZipExtractAsyncOperation(string srcZipFile, string destFolder)
    {
        srcZipStream = File.OpenRead(srcZipFile);
        this.destFolder = destFolder;
        isDone = false;
        process = 0f;
    }

    /// <summary>
    /// Unity polls this each frame, so a coroutine that yields the operation resumes in the first
    /// frame after the continuation sets isDone.
    /// </summary>
    public override bool keepWaiting => !isDone;

    public bool isDone { get; private set; }

    public float process { get; private set; }

    public void Process()
    {
        async = new Action(Extract);
        System.Threading.Tasks.Task.Run(async).ContinueWith(AsyncCallBack);
    }

    void Extract()
    {
        int size;
        byte[] buffer = new byte[ZipManager.BUFFER_SIZE];
        long zipCounter = 0;

        if (!Directory.Exists(destFolder))
        {
            Directory.CreateDirectory(destFolder);
        }
        using (ZipInputStream zis = new ZipInputStream(srcZipStream))
        {
            ZipEntry entry;
            while ((entry = zis.GetNextEntry()) != null)
            {
                // The archive's total length is the denominator for process below.
                zipCounter = srcZipStream.Length;
                // For an entry named "a/b.txt" this gives destFolder/a and destFolder/a/b.txt. A
                // top-level name like "b.txt" has an empty directory part, so directoryName is
                // destFolder itself.
                string directoryName = Path.Combine(destFolder, Path.GetDirectoryName(entry.Name));
                string fileName = Path.Combine(directoryName, Path.GetFileName(entry.Name));

                if (!IsInsideFolder(destFolder, directoryName) || !IsInsideFolder(destFolder, fileName))
                {
                    continue;
                }

                // 创建目标路径
                if (directoryName.Length > 0)
                {
                    Directory.CreateDirectory(directoryName);
                }

                // Entries that name only a folder, such as "a/", have an empty file name, so
                // nothing is written for them after the folder is created.
                if (Path.GetFileName(entry.Name) != String.Empty)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);  // 删除已有文件
                    }

                    // 写入文件
                    using (FileStream fs = File.Create(fileName))
                    {
                        // Reads into this operation's own buffer, so two operations can run at once.
                        while ((size = zis.Read(buffer, 0, ZipManager.BUFFER_SIZE)) > 0)
                        {
                            fs.Write(buffer, 0, size);
                            // Progress is the part of the whole archive read so far. For example,
                            // 2048 of an 8192-byte archive gives 0.25.
                            process = srcZipStream.Position * 1.0f / zipCounter;
                        }
                    }
                }
            }
            entry = null;
            process = 1f;
        }
    }

    /// <summary>
    /// Both full paths get one trailing separator, so the prefix test matches whole folder names.
    /// With root "/out/", "/out/a" passes, while "/outside/a" and "/out/../x", which resolves to
    /// "/x", fail.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        char[] seps = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string root = Path.GetFullPath(folder).TrimEnd(seps) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path).TrimEnd(seps) + Path.DirectorySeparatorChar;
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    private void AsyncCallBack(IAsyncResult ar)
    {
        // GetResult rethrows any exception raised by Extract, before isDone is set.
        ((System.Threading.Tasks.Task)ar).GetAwaiter().GetResult();
        isDone = true;
        async = null;
        if (srcZipStream != null)
        {
            srcZipStream.Close();
            srcZipStream = null;
        }
    }
}
