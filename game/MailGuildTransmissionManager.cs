/*
 * Sends one mail to the whole guild, showing the connect dialog while the request runs and passing
 * the server result to dst after closing it.
 */
using UnityEngine;

public class MailGuildTransmissionManager : IMailMultiTransmissionManager
{
	public void Transmission(System.Action<ServerApiResult> dst,string subject, string message)
	{
		CommonUtilBase.CreateConnectDialog();
		CommonApi.GuildAllMail((res) =>
		{
			CommonUtilBase.DeleteConnectDialog();
			dst(res);
		}, subject, message);
	}
}
