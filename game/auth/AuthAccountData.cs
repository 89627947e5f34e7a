/*
 * Keeps the auth token and key as a JSON object in one PlayerPrefs entry, storing each field as
 * returned by CryptUtility.Encyript and decrypting it on read in the properties. The constructor
 * loads the entry and starts from empty prefs in memory when no key is recovered. Every save
 * rewrites the whole entry, so the token and key are always stored together.
 */
using UnityEngine;
using System.Text;
using System;
using System.Security.Cryptography;

namespace auth
{
	//----------------------------------------
	// 保存データ定義
	//----------------------------------------
	public class AuthAccountPrefs 
	{
		/// <summary>
		/// These fields are public so JsonUtility includes them, and they hold encrypted text.
		/// </summary>
		public string	m_sAuthToken;	//認証トークン
		public string	m_sAuthKey;		//認証キー
	}

	//----------------------------------------
	// アカウントデータクラス
	//----------------------------------------
	public class AuthAccountData
	{
		//---------------------------------
		// public
		//---------------------------------
		public AuthAccountData(bool _useKeyChain = false)
		{
			ReadAccountData();
			if (string.IsNullOrEmpty(AuthKey))
			{
				ResetAccountData();
			}
		}

		public string AuthToken 
		{
			get 
			{ 
				// An unset field returns an empty string without calling Decrypt.
				if (string.IsNullOrEmpty(m_AccountPrefs.m_sAuthToken))
				{
					return string.Empty;
				}
				return CryptUtility.Decrypt(m_AccountPrefs.m_sAuthToken); 
			}
		}

		public string AuthKey 
		{
			get
			{ 
				if (string.IsNullOrEmpty(m_AccountPrefs.m_sAuthKey))
				{
					return string.Empty;
				}
				return CryptUtility.Decrypt(m_AccountPrefs.m_sAuthKey);
			}
		}

		public void SaveAuthKey(string _authKey)
		{
			m_AccountPrefs.m_sAuthKey = CryptUtility.Encyript(_authKey);
			WriteAccountData();
		}

		public void SaveAuthToken(string _token)
		{
			m_AccountPrefs.m_sAuthToken = CryptUtility.Encyript(_token);
			WriteAccountData();
		}

		private void WriteAccountData()
		{
			string accountInfo = string.Empty;

			// If serialization throws, the method returns before touching PlayerPrefs, so the
			// entry saved earlier stays.
			try
			{
				accountInfo = JsonUtility.ToJson(m_AccountPrefs);
			}
			catch
			{
				return;
			}
			PlayerPrefs.SetString(PREFS_KEY, accountInfo);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// This only replaces the in-memory prefs; CleanLocalAccountData also overwrites the stored
		/// entry.
		/// </summary>
		public void ResetAccountData()
		{
			m_AccountPrefs = new AuthAccountPrefs();
		}

		public void CleanLocalAccountData()
		{
			ResetAccountData();
			WriteAccountData();
		}

		public void ReadAccountData()
		{
			// Starting from empty prefs means a missing, unparsable or null entry leaves both the
			// token and the key empty.
			ResetAccountData();
			if (PlayerPrefs.HasKey(PREFS_KEY))
			{
				var accountInfo = PlayerPrefs.GetString(PREFS_KEY);
				AuthAccountPrefs data = null;

				try
				{
					data = JsonUtility.FromJson<AuthAccountPrefs>(accountInfo);
				}
				catch (Exception)
				{
					return;
				}
				if (data != null)
				{
					m_AccountPrefs = data;
				}
			}
		}

		//---------------------------------
		// private
		//---------------------------------
		private AuthAccountPrefs	m_AccountPrefs;
		private const string		PREFS_KEY = "AuthAccountPrefs";
	}
}
