/*
 * Static helpers that turn guild master data and player state into display text and checks. The
 * style helpers share one pattern. They look up the player's status for a style and treat a
 * missing status as 0 experience. Then they read the level row for that experience from the style
 * level table. The rest format skill lists, login age, message-board names and wrapped comments,
 * and map policy strings to indexes.
 */
using System;
using UnityEngine;

/// <summary>
/// ギルド関連汎用処理
/// </summary>
public sealed class GuildUtil
{
	/// <summary>
	/// ギルドスキルのString変換
	/// </summary>
	/// <returns>文字列</returns>
	/// <param name="_guildSkillNo">ギルドスキル番号</param>
	/// <param name="_header">文言ヘッダー</param>
	/// <param name="_footer">文言フッダー</param>
	public static string ConvertGuildSkillString(int[] _guildSkillNo,string _header, string _footer)
	{
		string _return = string.Empty;

		if (_guildSkillNo != null) {
			foreach (int no in _guildSkillNo) {
				// Skill numbers missing from the skill table are skipped; a null array gives an
				// empty string.
				GuildSkillElement element = GlobalResources.GLOBAL_RESOURCES.guildSkillData.find(no);
				if (element != null) {
					_return += _header + element.skill_name + _footer;
				}
			}
		}

		return _return;
	}

	/// <summary>
	/// ギルドスタイルの文言生成
	/// </summary>
	/// <returns>文字列</returns>
	/// <param name="_guildStyle">スタイル情報</param>
	/// <param name="_styleStatus">スタイル成長状態</param>
	public static string CreateGuildStyleDescription( GuildStyleElement _guildStyle, GuildStyleStatusInfo? _styleStatus )
	{
		string _return = string.Empty;
		if (_guildStyle != null) {
			// 経験値は、0で計算してよいように。
			int exp = (_styleStatus != null) ? _styleStatus.Value.exp : 0;

			// ステータス情報
			GuildStyleLevelElement styleLevel = GlobalResources.GLOBAL_RESOURCES.guildStyleLevelData.find(_guildStyle.style_no, exp);
			// Without a level row the bonuses are 0, and only the base effect values are used.
			float bonus1 = (styleLevel != null) ? styleLevel.effect_bonus1 : 0;
			float bonus2 = (styleLevel != null) ? styleLevel.effect_bonus2 : 0;
			
			// Both values must be above 0 for two arguments to be passed; for example,
			// effect_value1 0.1 with bonus1 0.05 formats as 15.
			if (_guildStyle.effect_value1 > 0 && _guildStyle.effect_value2 > 0) {
				_return += string.Format( _guildStyle.style_description, Mathf.RoundToInt((_guildStyle.effect_value1 + bonus1) * 100), Mathf.RoundToInt((_guildStyle.effect_value2 + bonus2) * 100) );
			} else {
				_return += string.Format( _guildStyle.style_description, Mathf.RoundToInt((_guildStyle.effect_value1 + bonus1) * 100) );
			}
		}
		return _return;
	}

	/// <summary>
	/// ギルドスタイルが鑑定可能か
	/// </summary>
	/// <returns>判定</returns>
	/// <param name="_guildStyle">スタイル情報</param>
	/// <param name="_styleStatusInfo">スタイルステータス情報</param>
	public static bool isEnableGuildStyle( GuildStyleElement _guildStyle, GuildStyleStatusInfo[] _styleStatusInfo )
	{
		bool _return = true;

		if (_guildStyle != null) {
			// The single unlock condition is wrapped in an array so it can be checked in the loop.
			StyleUnlockInfo[] unlockInfos = new StyleUnlockInfo[]{ _guildStyle.unlock_info };
			foreach(StyleUnlockInfo unlockInfo in unlockInfos) {
				// 開放条件となっているスタイルの取得
				GuildStyleElement elementUnlockStyle = GlobalResources.GLOBAL_RESOURCES.guildStyleData.find(unlockInfo.style_no);
				// If the required style is not in the table, the condition is skipped and the
				// style stays enabled.
				if (elementUnlockStyle != null) {
					// 利用者のスタイル情報
					GuildStyleStatusInfo? statusInfo = GetGuildStyleStatusInfo(_styleStatusInfo, elementUnlockStyle);
					// 経験値は、0で計算してよいように。
					int exp = (statusInfo != null) ? statusInfo.Value.exp : 0;
					// 利用者のスタイルレベル情報
					GuildStyleLevelElement elementstyleLevel = GlobalResources.GLOBAL_RESOURCES.guildStyleLevelData.find(elementUnlockStyle.style_no, exp);
					// A missing level row counts as level 1.
					int level = (elementstyleLevel == null) ? 1 : elementstyleLevel.style_lv;

					// 解放レベルに達しているかどうか
					if (level >= unlockInfo.style_lv) {
						continue;
					}
					_return = false;
					break;
				}
			}
		} else {
			// A null style is never enabled.
			_return = false;
		}
		return _return;
	}

	/// <summary>
	/// ギルドスタイルのステータス情報を取得
	/// </summary>
	/// <param name="_styleStatusInfo">全体情報</param>
	/// <param name="_guildStyle">スタイル情報</param>
	/// <returns>ステータス情報</returns>
	public static GuildStyleStatusInfo? GetGuildStyleStatusInfo(GuildStyleStatusInfo[] _styleStatusInfo, GuildStyleElement _guildStyle)
	{
		GuildStyleStatusInfo? _return = null;
		if (_styleStatusInfo != null && _guildStyle != null) {
			foreach (GuildStyleStatusInfo info in _styleStatusInfo)
			{
				// There is no break, so when several entries share a style number the last one
				// wins. Null is returned when none match or either argument is null.
				if (info.style_no == _guildStyle.style_no) {
					_return = info;
				}
			}
		}
		return _return;
	}

	/// <summary>
	/// ログイン情報文言取得
	/// </summary>
	public static string GetLastLoginTimeString(System.DateTime _login_date)
	{
		string _return = "-----";
		// A zero date keeps the dashes.
		if (_login_date.Ticks > 0) {
			System.TimeSpan _time = DateTime.Now - _login_date;
			// Days are capped at 8 and hours kept within 1..24. So 10 days gives the
			// GuildBeforeLogin text, 3 days formats as 3, and 20 minutes formats as 1 hour.
			int _day = Mathf.Clamp(_time.Days, 0, 8);
			int _time_hour = Mathf.Clamp(_time.Hours, 1, 24);
			if (_day >= 8) {
				_return = StringTable.GetStringTable(StringTable.TableData.GuildBeforeLogin);
			} else if (_day >= 1) {
				_return = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildConditionLoginDay), _day);
			} else {
				_return = string.Format(StringTable.GetStringTable(StringTable.TableData.GuildConditionLoginTime), _time_hour);
			}
		}
		return _return;
	}

	/// <summary>
	/// 掲示板の表示名取得
	/// </summary>
	/// <param name="ele">掲示板情報</param>
	public static string GetGuildMessageNameString(GuildMessageElement ele)
	{
		string name = ele.name;
		// The date suffix is added only when an update date is set.
		if (ele.update_date.Ticks > 0) {
			name += string.Format("({0})", ele.update_date.ToString("yyyy/MM/dd HH:mm"));
		}
		return name;
	}

	/// <summary>
	/// 掲示板の表示コメント取得
	/// </summary>
	/// <param name="ele">掲示板情報</param>
	/// <param name="chrsPerLine">一列に表示する文字数(半角)</param>
	/// <param name="textMax">文字数制限のある場合</param>
	public static string GetGuildMessageCommentString(GuildMessageElement ele, int chrsPerLine, int textMax)
	{
		string comment = ele.message;
		comment = NGUITools.StripSymbols(comment, "*");
		// A positive textMax cuts the text to that length first; 0 or less means no limit.
		if (textMax > 0 && comment.Length > textMax) {
			comment = comment.Remove(textMax);
		}
		if (chrsPerLine > 0 && (comment.Contains("  ") || comment.Length > chrsPerLine)) {
			// Inserts a newline after every chrsPerLine characters, offset by i for the newlines
			// already added. With width 10, 25 characters break at 10 and 21, while exactly 20
			// break only at 10, so there is no trailing newline.
			int lines = comment.Length / chrsPerLine;
			if (comment.Length % chrsPerLine == 0) {
				--lines;
			}
			for (var i = 0; i < lines; ++i) {
				comment = comment.Insert((i+1)*chrsPerLine + i, "\n");
			}
		}
		return comment;
	}

	public static string[] GetGuildPolicyList()
	{
		return new string[]{
			StringTable.GetStringTable(StringTable.TableData.GuildPolicyFree),
			StringTable.GetStringTable(StringTable.TableData.GuildPolicyCasual),
			StringTable.GetStringTable(StringTable.TableData.GuildPolicyMutualAid),
			StringTable.GetStringTable(StringTable.TableData.GuildPolicyRaid),
			StringTable.GetStringTable(StringTable.TableData.GuildPolicyCompetition)
		};
	}

	public static int GetGuildPolicyIndex(string policyStr)
	{
		string[] policies = GetGuildPolicyList();
		for (int i = 0; i < policies.Length; ++i) {
			if (policyStr == policies[i]) {
				return i;
			}
		}
		// An unknown string maps to 0, the same index as the first policy.
		return 0; // default
	}
}
