/*
 * Asks the player in a modal yes/no dialog whether to go to the PvP reception field, checking each
 * frame until the dialog hides itself. It then destroys the dialog and, on yes, requests a map
 * change to that field's entrance position and angle. The object destroys itself either way.
 */
using System;
using System.Collections;
using UnityEngine;

public class PvTransferManager : MonoBehaviour
{
	private IEnumerator Start()
	{
		GameObject yn = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow ynw = yn.AddComponent<YesNoWindow>();
		// The message differs only for world selection on a non-international server; every other
		// case uses the same text.
		if (ChannelSelectWindow.isWorldSelect)
		{
			if (!ChannelSelectWindow.IsInternationalServer())
			{
				ynw.SetText(StringTable.GetStringTable(StringTable.TableData.EVNET_061), StringTable.GetStringTable(StringTable.TableData.EVNET_062));
			}
			else
			{
				ynw.SetText(StringTable.GetStringTable(StringTable.TableData.EVNET_061), StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_001));
			}
		}
		else
		{
			ynw.SetText(StringTable.GetStringTable(StringTable.TableData.EVNET_061), StringTable.GetStringTable(StringTable.TableData.LEAGUE_MSG_001));
		}
		ynw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.EQP_BLACKSMITH08_7), StringTable.GetStringTable(StringTable.TableData.EQP_BLACKSMITH08_8));
		ynw.SetModal();
		ynw.SetHelpBookElement(UiWindowNameEnum.LEAGUE_022);
		while (yn.activeSelf)
		{
			yield return null;
		}
		// Read before DestroyImmediate removes the dialog.
		bool isYesNo = ynw.m_result;
		UnityEngine.Object.DestroyImmediate(yn);
		if (isYesNo)
		{
			FieldEntranceElement e = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(FieldSpecialInfo.SystemFieldPvpReception.fieldId, 0);
			GameCommandApi.RequestCommand("mapchange", new object[]
			{
				e.field_no,
				e.position_x,
				e.position_y,
				e.position_z,
				e.angle
			});
		}
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
