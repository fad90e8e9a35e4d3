/*
 * Computes the MD5 digest of a file or byte array as lowercase hex. GetFileHash reads the whole
 * file into memory. If the file is not found, it logs the message and returns an empty string.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

namespace Summoner{
    public sealed class MD5Hashing
    {
        public static string GetFileHash(string filePath)
        {
            try
            {
                FileStream fileStream = new FileStream(filePath, FileMode.Open);
                int length = (int)fileStream.Length;
                byte[] bytes = new byte[length];
                fileStream.Read(bytes, 0, length);
                fileStream.Dispose();
                return MD5Hash(bytes);
            }
            catch (FileNotFoundException e)
            {
                UDebug.LogError(e.Message);
                return string.Empty;
            }
        }

        public static string MD5Hash(byte[] bytes)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] hash = md5.ComputeHash(bytes);
            string result = string.Empty;

            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" writes each byte as two lowercase hex digits, so 10 becomes "0a" and a
                // 16-byte digest gives 32 characters.
                result += hash[i].ToString("x2");
            }

            return result;
        }

    }
}
