/*
 * Requests comeback, extra login and login bonus info in sequence and stores only the responses
 * that carry something to show. The menu icon is added when any stored response exists. A text
 * notice and an effect run only when this run stored something new. LoginBonusDispExec reads and
 * then clears the stored responses.
 */
using System.Collections;

public class LoginBonusReceive
{
	public bool isComeBackChecked { get; private set; }
	public ComeBackCheckResponsePacket[] comebacks { get; private set; }
	public ExtraLoginBonusResponsePacket extraLoginResponse { get; private set; }
	public LoginBonusGetResponsePacket loginBonusResponse { get; private set; }
	public void StartLoginBonusRequest(bool isTitleLogin)
	{
		CommonUtilBase.StartCoroutine (StartLoginBonusRequestInternal (isTitleLogin));
	}
	private IEnumerator StartLoginBonusRequestInternal (bool isTitleLogin)
	{
		MenuIconExec.DeleteIcon (MenuIconDatas.IconKind.LoginBonus);
		var isReceived = false;
		// The comeback check runs once per instance; ClearLoginBonusInfo does not reset this flag.
		if (!isComeBackChecked)
		{
			yield return CommonApi.ComeBackChecks (dst => {
				var received = true;
				if (dst != null && dst.Length > 0)
				{
					comebacks = dst;
					isReceived |= received;
				}
			});
			isComeBackChecked = true;
		}
		if (isTitleLogin)
		{
			yield return CommonApi.ExtraLoginBonusCheck ( res => {
				var received = true;
				if (res != null && res.result == ServerApiResult.OK_TRUE && !string.IsNullOrEmpty(res.message))
				{
					extraLoginResponse = res;
					isReceived |= received;
				}
			}, 2f);
		}
		yield return CommonApi.LoginBonusGetStart (response => {
			var received = true;
			if (response != null)
			{
				if (response.dailyLoginBonusInfo.isGetBonus || response.totalLoginBonusInfo.isGetBonus)
				{
					loginBonusResponse = response;
					isReceived |= received;
				}
			}
		}, 3f);
		// The icon depends on any stored response, including comebacks kept from an earlier run,
		// while isReceived covers only responses stored in this run.
		if (comebacks != null || extraLoginResponse != null || loginBonusResponse != null)
		{
			MenuIconExec.AddIcon (MenuIconDatas.IconKind.LoginBonus);
		}
		if (isReceived)
		{
			UGUI.InformTextWindow.ShowText (StringTable.GetStringTable (StringTable.TableData.SERARCH_69), false);
			PlayerController.inst.AddEffectStock (PlayerController.EffectType.RareDrop);
		}
		yield break;
	}

	public void ClearLoginBonusInfo()
	{
		comebacks = null;
		extraLoginResponse = null;
		loginBonusResponse = null;
	}
}
