/*
 * Static zip helpers built on SharpZipLib. Create packs the listed files under a base folder into
 * a new archive. The Extract overloads either unpack a whole archive into a folder or pull one
 * named entry into a byte array. Folder extraction goes through the private Extract(Stream,
 * string), which skips entries resolving outside the destination, overwrites existing files and
 * counts each written file in ZipNumber. The path overload does that work on the coroutine's first
 * step, while the byte-array overload runs it on a new thread and yields until the thread ends.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using UnityEngine;
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;

public sealed class ZipManager
{
    public const int BUFFER_SIZE = 4096;

    /// <summary>
    /// This is incremented once per extracted file by whichever thread runs Extract, and nothing
    /// here resets it, so it totals files across all folder extractions.
    /// </summary>
    public static int ZipNumber { get; set; }

    /// <summary>
    /// Shared read buffer; ZipExtractAsyncOperation reads into a buffer of its own, since two
    /// operations can run at once.
    /// </summary>
    public static byte[] ZIP_TEMP_BUFFER = new byte[BUFFER_SIZE];

    /// <summary>
    /// 压缩文件
    /// </summary>
    /// <param name="zipPath">压缩文件路径</param>
    /// <param name="basePath">压缩文件起始位置</param>
    /// <param name="fileNameList">被压缩的文件，basePath为路径时,填写到文件名</param>
    public static void Create(string zipPath, string basePath, params string[] fileNameList)
    {
        Debug.LogFormat("ZipManager::Create:{0}", zipPath);

        string dir = Path.GetDirectoryName(zipPath);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        // Each file is read whole, so its size and CRC-32 can be set on the entry before
        // PutNextEntry. The single checksum object is reset for each file.
        Crc32 crc = new Crc32();
        using (ZipOutputStream oStream = new ZipOutputStream(File.Create(zipPath)))
        {
            oStream.SetLevel(6);
            foreach (string fileName in fileNameList)
            {
                string fullName = Path.Combine(basePath, fileName);

                FileStream fs = File.OpenRead(fullName);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);

                // The entry keeps the name as passed, so "sub/a.txt" under basePath is stored as
                // sub/a.txt and extracts into a sub folder.
                ZipEntry entry = new ZipEntry(fileName);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;

                fs.Close();

                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;

                oStream.PutNextEntry(entry);
                oStream.Write(buffer, 0, buffer.Length);
            }
        }
    }

    /// <summary>
    /// Packs the stream and the folder into one object, since Thread.Start passes its worker a
    /// single argument.
    /// </summary>
    private class ExtractFileParam
    {
        public Stream srcZipStream;
        public string destFolder;
        public ExtractFileParam(Stream stream, string folder)
        {
            this.srcZipStream = stream;
            this.destFolder = folder;
        }
    }

    /// <summary>
    /// 解压文件
    /// </summary>
    /// <param name="srcZipFile">被解压的文件</param>
    /// <param name="destFolder">解压路径</param>
    public static IEnumerator Extract(string srcZipFile, string destFolder)
    {
        // The file is opened when Extract is called. Nothing is read until the coroutine's first
        // MoveNext, which then does the whole extraction in that one frame.
        return ExtractIenumerator(File.OpenRead(srcZipFile), destFolder);
    }

    /// <summary>
    /// 解压流式文件
    /// </summary>
    /// <param name="srcZipFile">被解压的文件流</param>
    /// <param name="destFolder">解压路径</param>
    public static IEnumerator Extract(byte[] srcZipFile, string destFolder)
    {
        // The using block ends only after the loop sees the thread finish, so the memory stream
        // stays open while the worker reads it.
        using (MemoryStream ms = new MemoryStream(srcZipFile))
        {
            ExtractFileParam param = new ExtractFileParam(ms, destFolder);
            Thread loadThread = new Thread(ExtractFile);
            loadThread.Start(param);
            // Each check yields for one frame, so the extraction runs without blocking the main
            // thread.
            while (loadThread.IsAlive)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// 解压文件
    /// </summary>
    private static void ExtractFile(object p)
    {
        ExtractFileParam param = p as ExtractFileParam;
        Extract(param.srcZipStream, param.destFolder);
    }

    private static void Extract(Stream srcZipStream, string destFolder)
    {
        byte[] data = new byte[BUFFER_SIZE];

        if (!Directory.Exists(destFolder))
        {
            Directory.CreateDirectory(destFolder);
        }
        using (ZipInputStream zis = new ZipInputStream(srcZipStream))
        {
            ZipEntry entry;
            while ((entry = zis.GetNextEntry()) != null)
            {
                string directoryName = Path.Combine(destFolder, Path.GetDirectoryName(entry.Name));
                string fileName = Path.Combine(directoryName, Path.GetFileName(entry.Name));

                // An entry such as "../x.txt" resolves above destFolder and is skipped without
                // error. So is an absolute name, which Path.Combine returns unchanged.
                if (!IsInsideFolder(destFolder, directoryName) || !IsInsideFolder(destFolder, fileName))
                {
                    continue;
                }

                // 创建目标路径
                if (directoryName.Length > 0)
                {
                    Directory.CreateDirectory(directoryName);
                }

                if (Path.GetFileName(entry.Name) != String.Empty)
                {
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);  // 删除已有文件
                    }

                    // 写入文件
                    using (FileStream fs = File.Create(fileName))
                    {
                        int size;
                        while ((size = zis.Read(data, 0, BUFFER_SIZE)) > 0)
                        {
                            fs.Write(data, 0, size);
                        }
                        ZipNumber++;
                        fs.Close();
                    }
                }
            }
            entry = null;
            zis.Close();
        }
    }

    /// <summary>
    /// This is the same containment test as in ZipExtractAsyncOperation. Both full paths get one
    /// trailing separator, so "/out/a" is inside "/out" but "/outside/a" is not.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        char[] seps = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string root = Path.GetFullPath(folder).TrimEnd(seps) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path).TrimEnd(seps) + Path.DirectorySeparatorChar;
        return full.StartsWith(root, StringComparison.Ordinal);
    }

    #region 提供StartCoroutine的方法
    private static IEnumerator ExtractIenumerator(Stream srcZipStream, string destFolder)
    {
        Extract(srcZipStream, destFolder);
        yield return null;
    }
    #endregion

    /// <summary>
    /// 解压已字节流形式的压缩文件
    /// </summary>
    /// <param name="srcZipFile">byte[] 压缩文件字节流</param>
    /// <param name="fileName">string 要解压文件名称</param>
    /// <param name="file">byte[] 要解压的文件字节流</param>
    public static void Extract(byte[] srcZipFile, string fileName, out byte[] file)
    {
        // Wraps the bytes in a memory stream that the using block closes once the entry has been
        // read.
        using (MemoryStream ms = new MemoryStream(srcZipFile))
        {
            Extract(ms, fileName, out file);
        }
    }

    /// <summary>
    /// Scans the entries in order and copies the first whose name equals fileName exactly, with an
    /// ordinal, case-sensitive match that includes any folder part. If no entry matches, file stays
    /// null.
    /// </summary>
    public static void Extract(Stream srcZipStream, string fileName, out byte[] file)
    {
        byte[] data = new byte[BUFFER_SIZE];

        file = null;
        using (ZipInputStream zis = new ZipInputStream(srcZipStream))
        {
            ZipEntry entry;
            while ((entry = zis.GetNextEntry()) != null)
            {
                if (entry.Name.Equals(fileName))
                {
                    // The data is collected in a growable stream, since the header size may be unknown.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        int size;
                        while ((size = zis.Read(data, 0, BUFFER_SIZE)) > 0)
                        {
                            ms.Write(data, 0, size);
                        }
                        file = ms.ToArray();
                    }
                    // Stops at the first match, so later entries with the same name are ignored.
                    break;
                }
            }
        }
    }
}
