/*
 * Shows the stored login bonus results one window at a time, in this order: each comeback message,
 * the extra login message, the daily window, then the total window. The data comes from the shared
 * LoginBonusReceive, and each wait lasts until that window's object is destroyed. Afterwards the
 * object removes the menu icon, clears the stored results, runs the caller's action and destroys
 * itself.
 */
using System.Collections;
using UnityEngine;

public class LoginBonusDispExec : MonoBehaviour {
	private LoginBonusReceive receive {
		get {
			return GameSystem.inst.loginBonusReceive;
		}
	}
	private bool isComeBackChecked {
		get {
			return receive.isComeBackChecked;
		}
	}
	public ComeBackCheckResponsePacket[] comebacks {
		get {
			return receive.comebacks;
		}
	}
	public ExtraLoginBonusResponsePacket extraLoginResponse {
		get {
			return receive.extraLoginResponse;
		}
	}
	public LoginBonusGetResponsePacket loginBonusResponse {
		get {
			return receive.loginBonusResponse;
		}
	}
	private System.Action resultAction { get; set; }
	/// <summary>
	/// The optional action runs after every window has closed, just before the object destroys
	/// itself.
	/// </summary>
	public static LoginBonusDispExec Create(System.Action resultAction = null)
	{
		var g = new GameObject ("LoginBonusDispExec");
		var exec = g.AddComponent<LoginBonusDispExec> ();
		exec.resultAction = resultAction;

		return exec;
	}
	private IEnumerator Start () {
		if (isComeBackChecked && comebacks != null)
		{
			int i = 0;
			while (i < comebacks.Length)
			{
				var comeBackWindow = UGUI.OkDialog.Create (null, string.Empty, comebacks [i].message, UGUI.DialogBase.BackgroundType.BlurButton);
				// A destroyed Unity object tests false, so this waits frame by frame until the
				// dialog is gone.
				while (comeBackWindow)
				{
					yield return null;
				}
				++i;
			}
		}
		if (extraLoginResponse != null && extraLoginResponse.result == ServerApiResult.OK_TRUE && !string.IsNullOrEmpty(extraLoginResponse.message))
		{
			var exLoginBonusWIndow = UGUI.OkDialog.Create (null, string.Empty, extraLoginResponse.message, UGUI.DialogBase.BackgroundType.BlurButton);
			while (exLoginBonusWIndow)
			{
				yield return null;
			}
		}
		if (loginBonusResponse != null)
		{
			if (loginBonusResponse.dailyLoginBonusInfo.isGetBonus)
			{
				var continueWindow = NotifyLoginContinueWindow.Create (loginBonusResponse);
				while (continueWindow)
				{
					yield return null;
				}
			}
			if (loginBonusResponse.totalLoginBonusInfo.isGetBonus)
			{
				var totalWindow = NotifyLoginTotalWindow.Create (loginBonusResponse);
				while (totalWindow)
				{
					yield return null;
				}
			}
		}
		// Clearing the shared stored responses keeps a later run from showing the same windows
		// again.
		MenuIconExec.DeleteIcon (MenuIconDatas.IconKind.LoginBonus);
		receive.ClearLoginBonusInfo ();
		if (resultAction != null)
		{
			resultAction ();
		}
		Destroy (gameObject);
	}
}
