/// <summary>
/// Static helpers that turn a cumulative login gain count into a position on the bonus grid and a
/// cycle state, and that build the login bonus notification window. GetGainCount and
/// GetTotalGainCount wrap a count into the range from 1 to the period. GetTotalGainCount and
/// Is2ndCycle take their period from GetFinalDay, which reads the final entry in loginBonussData
/// and falls back to 360. CreateOkWindowLoginBonusNotify builds the greeting, the button text and
/// the acquired-day comment from the string table.
/// </summary>
public sealed class LoginBonusUtil
{
	/// <summary>
	/// 累計ログインボーナス取得回数からマス用の取得回数を計算する
	/// </summary>
	public static int GetGainCount(int total_gain)
	{
		int count = 0;
		
		// Zero gains gives 0, which means no cell. Otherwise an exact multiple of the period maps
		// to the period itself, not to 0.
		if ( total_gain != 0 )
		{
			count = total_gain % GameConstants.LOGIN_DATE_SEVEN;
			if ( count == 0 ) { count = GameConstants.LOGIN_DATE_SEVEN; }
		}

		return count;
	}

	/// <summary>
	/// 累計ログインボーナスの最大日数を取得する
	/// </summary>
	public static int GetFinalDay()
	{
		// Used only when loginBonussData has no final entry.
		int FINAL_DAY = 360;

		LoginBonussElement finalBonus = GlobalResources.GLOBAL_RESOURCES.loginBonussData.getFinalDay();
		if (finalBonus != null)
		{
			FINAL_DAY = finalBonus.day;
		}

		return FINAL_DAY;
	}

	/// <summary>
	/// 累計ログインボーナス取得回数からマス用の取得回数を計算する
	/// </summary>
	public static int GetTotalGainCount(int total_gain)
	{
		// Unlike GetGainCount, zero gains gives 1 here. With a final day of 360, a count of 361
		// gives 1 and 720 gives 360.
		int count = 1;

		if (total_gain != 0)
		{
			int finalDay = GetFinalDay();
			count = total_gain % finalDay;
			if (count == 0) { count = finalDay; }
		}

		return count;
	}

	/// <summary>
	/// 累計ログインボーナス取得回数から2周目かどうかを計算する
	/// </summary>
	public static bool Is2ndCycle(int total_gain)
	{
		int finalDay = GetFinalDay();
		// The comparison is strict, so a total equal to the final day is still the first cycle.
		// Any later cycle also returns true.
		if( total_gain > finalDay)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// ログインボーナス通知ウィンドウ生成
	/// </summary>
	public static OkWindowLoginBonusNotify CreateOkWindowLoginBonusNotify(System.Action<bool> result, string title, bool isSendMailBonus, LoginBonussElement nowBonus, LoginBonussElement nextBonus, bool isTotalBonus, int loginDay, bool nowBonusIs2ndCycle, bool nextBonusIs2ndCycle)
	{
		string textString = StringTable.GetStringTable(StringTable.TableData.GreetingAndExplanationToday);
		if (isSendMailBonus)
		{
			// The mail note goes on a new line, wrapped in NGUI colour markup for red.
			textString = textString + "\n[ff0000]" + StringTable.GetStringTable(StringTable.TableData.GreetingAndExplanationMail);
		}

		string buttonString = StringTable.GetStringTable(StringTable.TableData.Next);
		string comment = string.Empty;

		// The comment format depends on the bonus kind, and loginDay fills its placeholder.
		if (isTotalBonus)
		{
			comment = string.Format(StringTable.GetStringTable(StringTable.TableData.Acquired_LoginBonusTotal), loginDay);
		}
		else
		{
			comment = string.Format(StringTable.GetStringTable(StringTable.TableData.Acquired_LoginBonusDays), loginDay);
		}

		OkWindowLoginBonusNotify notifyWindow = OkWindowLoginBonusNotify.Create( 
			(bool ret) =>
			{
				// The wrapper lets callers pass a null result callback.
				if (result != null)
				{
					result (ret); 
				}
			}, 
			title,
			textString,
			buttonString,
			nowBonus,
			nextBonus,
			comment,
			nowBonusIs2ndCycle,
			nextBonusIs2ndCycle);

		return notifyWindow;
	}
}
