/*
 * Encrypts and decrypts strings with Rijndael in ECB mode with PKCS7 padding. Text and key are
 * turned into UTF-8 bytes, and the ciphertext travels as Base64. GetConfigKey supplies a fixed key
 * for callers to pass in, and Encrypt and Decrypt reverse each other when given the same key.
 */
using System.Text;
using System.Security.Cryptography;
using System;

public class EncryptClass
{

    private static char[] config_keys = "REPLACE_WITH_32_BYTE_CONFIG_KEY!".ToCharArray();

    public static string GetConfigKey()
    {
        string s = new string(config_keys);
        return s;
    }

    public static string Encrypt(string plain_text, string key)
    {
        string s = string.Empty;
        byte[] ekey = Encoding.UTF8.GetBytes(key);
        byte[] edata = Encoding.UTF8.GetBytes(plain_text);
        // The key's UTF-8 byte length must be one that Rijndael accepts (16, 24 or 32 bytes);
        // otherwise setting Key throws.
        RijndaelManaged crypt = new RijndaelManaged { Key = ekey, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        ICryptoTransform trans = crypt.CreateEncryptor();
        {
            byte[] enc = trans.TransformFinalBlock(edata, 0, edata.Length);
            s = Convert.ToBase64String(enc, 0, enc.Length);
        }
        return s;
    }

    public static string Decrypt(string cipher_text, string key)
    {
        string s = string.Empty;
        byte[] dkey = Encoding.UTF8.GetBytes(key);
        byte[] ddata = Convert.FromBase64String(cipher_text);
        RijndaelManaged crypt = new RijndaelManaged { Key = dkey, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 };
        ICryptoTransform trans = crypt.CreateDecryptor();
        {
            byte[] dec = trans.TransformFinalBlock(ddata, 0, ddata.Length);
            s = Encoding.UTF8.GetString(dec);
        }

        return s;
    }
}
