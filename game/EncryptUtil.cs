/*
 * Encrypts and decrypts data with AES (128-bit key and block, CBC, PKCS7) using one fixed key,
 * returning results as MemoryStreams, and builds lowercase hex MD5 digests. The string and stream
 * overloads of Encrypt convert their input to bytes and call the byte-array overload.
 * DecryptToString wraps Decrypt, which returns null when decryption fails.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public static class EncryptUtil
{
    /// <summary>
    /// Encrypt and Decrypt use the same key bytes, so data round-trips only through this class;
    /// KeySize 128 requires this array to be 16 bytes long.
    /// </summary>
    private static readonly byte[] ENCRYPT_KEY = Encoding.UTF8.GetBytes("PLACEHOLDER_KEY!");

    /// <summary>
    /// Both fields refer to one array, which must also be 16 bytes to match BlockSize 128.
    /// </summary>
    private static readonly byte[] ENCRYPT_VECTOR = ENCRYPT_KEY;

    public static MemoryStream Encrypt(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        return Encrypt(bytes);
    }

    public static MemoryStream Encrypt(byte[] bytes)
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.KeySize = 128;
        aes.BlockSize = 128;
        // Key and IV are assigned after KeySize and BlockSize because changing those sizes
        // discards any key or IV already set.
        aes.Key = ENCRYPT_KEY;
        aes.IV = ENCRYPT_VECTOR;

        byte[] data = null;
        using (ICryptoTransform encryptor = aes.CreateEncryptor())
        {
            // PKCS7 always adds padding, so output is the input length rounded up to the next
            // multiple of 16: 20 bytes give 32, and 16 bytes give 32 as well.
            data = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
        }
        aes.Clear();
        return new MemoryStream(data);
    }

    public static MemoryStream Encrypt(MemoryStream stream)
    {
        byte[] bytes = new byte[stream.Length];
        // Reads the whole stream from its start whatever its current position, and leaves the
        // position at the end.
        stream.Position = 0;
        stream.Read(bytes, 0, bytes.Length);
        return Encrypt(bytes);
    }

    /// <summary>
    /// 復号化（バイト配列→文字列／バイナリ）
    /// 復号化に失敗した場合はnullを返します。
    /// </summary>
    /// <param name="bytes">復号化対象のバイト配列</param>
    /// <returns>復号化して取得した文字列／バイナリ（復号化に失敗した場合はnull）</returns>
    public static MemoryStream Decrypt(byte[] bytes)
    {
        var aes = new RijndaelManaged();
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.KeySize = 128;
        aes.BlockSize = 128;
        aes.Key = ENCRYPT_KEY;
        aes.IV = ENCRYPT_VECTOR;

        byte[] data = null;
        using (ICryptoTransform decryptor = aes.CreateDecryptor())
        {
            try
            {
                // A wrong key, truncated data or bad padding throws CryptographicException here,
                // which becomes null; other exceptions still propagate.
                data = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            }
            catch (CryptographicException)
            {
                // 復号化対象のバイト列の複合化に失敗した場合、何もしない（nullを返す）
                data = null;
            }
        }
        aes.Clear();

        if (data == null)
        {
            return null;
        }
        else
        {
            return new MemoryStream(data);
        }
    }

    /// <summary>
    /// 復号化（バイト配列→文字列）
    /// </summary>
    /// <param name="bytes">複合化対象のバイト配列</param>
    /// <returns>複合化して取得した文字列（複合化に失敗した場合はnull）</returns>
    public static string DecryptToString(byte[] bytes)
    {
        byte[] bytesWork = null;
        // The using statement accepts a null stream, so the null check inside can return directly.
        using (var stream = EncryptUtil.Decrypt(bytes))
        {
            if (stream == null)
            {
                return null;
            }
            bytesWork = new byte[stream.Length];
            stream.Read(bytesWork, 0, (int)stream.Length);
        }
        if (bytesWork != null)
        {
            return Encoding.UTF8.GetString(bytesWork);
        }
        return null;
    }

    public static string GetMd5Sum(string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        return GetMd5Sum(bytes);
    }

    public static string GetMd5Sum(byte[] bytes)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] result = md5.ComputeHash(bytes);

        // 計算結果の出力文字列を作成
        StringBuilder strBuilder = new StringBuilder();
        // Each byte becomes two lowercase hex digits, so 10 gives "a", padded to "0a", and the 16
        // MD5 bytes give 32 characters.
        for (int index = 0; index < result.Length; index++)
        {
            // 一つ一つを16進数に変換
            string op = Convert.ToString(result[index], 16).PadLeft(2, '0');
            strBuilder.Append(op);
        }
        return strBuilder.ToString().PadLeft(32, '0');
    }
}
