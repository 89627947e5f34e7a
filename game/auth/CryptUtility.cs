/*
 * Encrypts the account values that AuthAccountData keeps in PlayerPrefs, so that the stored
 * token and key are not plain text on the device. AES with a key drawn from the prefs' name;
 * a fresh IV is put in front of each cipher text, and the whole is kept as Base64.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace auth
{
	public static class CryptUtility
	{
		static byte[] Key()
		{
			using (var sha = SHA256.Create())
			{
				return sha.ComputeHash(Encoding.UTF8.GetBytes(typeof(AuthAccountPrefs).FullName));
			}
		}

		public static string Encyript(string text)
		{
			using (var aes = Aes.Create())
			{
				aes.Key = Key();
				aes.GenerateIV();
				using (var ms = new MemoryStream())
				{
					ms.Write(aes.IV, 0, aes.IV.Length);
					using (var cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
					{
						byte[] plain = Encoding.UTF8.GetBytes(text ?? string.Empty);
						cs.Write(plain, 0, plain.Length);
					}
					return Convert.ToBase64String(ms.ToArray());
				}
			}
		}

		/// <summary>The text Encyript was given; empty when the stored value does not decrypt.</summary>
		public static string Decrypt(string cipherText)
		{
			try
			{
				byte[] data = Convert.FromBase64String(cipherText);
				using (var aes = Aes.Create())
				{
					aes.Key = Key();
					byte[] iv = new byte[aes.BlockSize / 8];
					Array.Copy(data, iv, iv.Length);
					aes.IV = iv;
					using (var dec = aes.CreateDecryptor())
					{
						byte[] plain = dec.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
						return Encoding.UTF8.GetString(plain);
					}
				}
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}
}
