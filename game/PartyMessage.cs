/// <summary>
/// Shows a yellow notice when the party's experience-sharing mode changes, placing the chosen
/// mode's name string into the shared change-message template and passing it to the inform text
/// window.
/// </summary>
public class PartyMessage : UnityEngine.MonoBehaviour
{
	// パーティの作成タイプ
	public enum PartyExpMode
	{
		INDIVIDUAL,
		FAIR,
		LEVEL_SYNC,
	}

	// パーティの作成タイプ変更メッセージ
	public static void ShowChangePartyTypeMessage(PartyExpMode patyExpMode)
	{
		switch (patyExpMode) {
			case PartyMessage.PartyExpMode.INDIVIDUAL:
				// Each case uses the same template; only the mode name string passed as its single
				// format argument differs.
				UGUI.InformTextWindow.ShowText (string.Format(StringTable.GetStringTable(StringTable.TableData.Party_ExpModeChangeMessage), StringTable.GetStringTable(StringTable.TableData.Party_ExpMode_Individual)), true, UnityEngine.Color.yellow);
				break;
			case PartyMessage.PartyExpMode.FAIR:
				UGUI.InformTextWindow.ShowText (string.Format(StringTable.GetStringTable(StringTable.TableData.Party_ExpModeChangeMessage), StringTable.GetStringTable(StringTable.TableData.Party_ExpMode_Fair)), true, UnityEngine.Color.yellow);
				break;
			case PartyMessage.PartyExpMode.LEVEL_SYNC:
				UGUI.InformTextWindow.ShowText (string.Format(StringTable.GetStringTable(StringTable.TableData.Party_ExpModeChangeMessage), StringTable.GetStringTable(StringTable.TableData.Party_ExpMode_LevelSync)), true, UnityEngine.Color.yellow);
				break;
			// Any value outside the three modes shows no notice.
			default:
				break;
        }
	}
}
