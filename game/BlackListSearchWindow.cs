/*
 * The black list's player search window. OPCInfo is one player found (name, number, job, level),
 * which the detail window (BlackListDetailWindow) shows.
 */
using UnityEngine;

public class BlackListSearchWindow : UiPanelControl
{
	/// <summary>見つかったプレイヤー</summary>
	public struct OPCInfo
	{
		public string name;
		public int playerNo;
		public int jobNo;
		public int level;
	}
}
