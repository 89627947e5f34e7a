/*
 * Mail menu. Its result values tell the mail windows (notice, make, friend, attach) what the menu
 * should do when they close. It also keeps the mails saved on this device: drafts the player
 * conserves and mails that failed to send. They are kept in PlayerPrefs per ConserveType, at most
 * kConserveMax each, and every saved mail gets its own number so that it can be deleted again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailMenuWindow : UiPanelControl
{
	/// <summary>メールウィンドウを閉じた時の結果</summary>
	public enum Result
	{
		Close,
		Back,
		Update,
		InfoUpdate,
	}

	/// <summary>端末に保存するメールの種類</summary>
	public enum ConserveType
	{
		Conserve,
		Failed,
	}

	/// <summary>種類毎に保存できる数</summary>
	public const int kConserveMax = 10;

	const string kKeyPrefix = "ConserveMail_";
	const string kNumberKey = "ConserveMailNo";
	const char kFieldSeparator = '\u001f';
	const char kMailSeparator = '\u001e';

	/// <summary>
	/// メールを端末に保存する（一杯なら保存せず false）
	/// </summary>
	public static bool SetConserveMail(ConserveType type, string subject, string message, MailGroup group, bool is_conserve)
	{
		List<string[]> mails = LoadConserveMails(type);
		if (mails.Count >= kConserveMax)
		{
			return false;
		}
		int mail_no = PlayerPrefs.GetInt(kNumberKey, 0) + 1;
		PlayerPrefs.SetInt(kNumberKey, mail_no);
		mails.Add(new string[] { mail_no.ToString(), Clean(subject), Clean(message), ((int)group).ToString(), is_conserve ? "1" : "0" });
		SaveConserveMails(type, mails);
		return true;
	}

	/// <summary>保存したメールを消す</summary>
	public static void DeleteConserveMail(ConserveType type, int mail_no)
	{
		List<string[]> mails = LoadConserveMails(type);
		mails.RemoveAll(fields => fields[0] == mail_no.ToString());
		SaveConserveMails(type, mails);
	}

	static List<string[]> LoadConserveMails(ConserveType type)
	{
		List<string[]> mails = new List<string[]>();
		string text = PlayerPrefs.GetString(kKeyPrefix + type.ToString(), string.Empty);
		foreach (string mail in text.Split(new char[] { kMailSeparator }, StringSplitOptions.RemoveEmptyEntries))
		{
			mails.Add(mail.Split(kFieldSeparator));
		}
		return mails;
	}

	static void SaveConserveMails(ConserveType type, List<string[]> mails)
	{
		List<string> texts = mails.ConvertAll(fields => string.Join(kFieldSeparator.ToString(), fields));
		PlayerPrefs.SetString(kKeyPrefix + type.ToString(), string.Join(kMailSeparator.ToString(), texts.ToArray()));
		PlayerPrefs.Save();
	}

	// 区切り文字は保存できない
	static string Clean(string text)
	{
		return (text ?? string.Empty).Replace(kFieldSeparator, ' ').Replace(kMailSeparator, ' ');
	}
}
