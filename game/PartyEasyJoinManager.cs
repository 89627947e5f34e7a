/*
 * Tries to join a party automatically and reports the server's answer in an OK window. Awake hides
 * the main UI. Start then sends the auto-apply request behind a connect dialog and maps the result
 * code to a title and message from the string table. Pressing OK shows the main UI again and
 * destroys this object.
 */
using System.Collections;
using UnityEngine;

public class PartyEasyJoinManager : MonoBehaviour
{
  public static GameObject Create() => Instantiate((GameObject) Resources.Load("ui/PartyEasyManager/PartyEasyJoinManager"));

  private void Awake() => UIManager.MainUIVisible = false;

  private void Start() => StartCoroutine(this.PartyEasyJoin());

  private IEnumerator PartyEasyJoin()
  {
    CommonUtilBase.CreateConnectDialog();
    // Holds this value if the response callback never assigns a result, so that case shows the
    // already-in-party message.
    var result = ServerApiResult.CE_CHARACTER_IS_ALREADY_AFFILIATED_PARTY;
    yield return NetManager.inst.ExchangePacket<PartyApplyAutoResponse>(obj => result = obj.Result, new PartyApplyAutoRequest());
    CommonUtilBase.DeleteConnectDialog();
    string title;
    string message;
    switch (result)
    {
      case ServerApiResult.SUCCESS:
        title = StringTable.GetStringTable(947U);
        message = StringTable.GetStringTable(1013U);
        break;
      case ServerApiResult.SERVER_API_RESULT_NOT_HAVE_DATA:
        title = StringTable.GetStringTable(570U);
        // The leader's name goes into the message when leaderInfo has a value, and a generic text
        // is used otherwise.
        message = PartyManager.inst.leaderInfo == null ? StringTable.GetStringTable(571U) : string.Format(StringTable.GetStringTable(622U), PartyManager.inst.leaderInfo.Value.name);
        break;
      case ServerApiResult.CE_PARTY_FULL:
        title = StringTable.GetStringTable(572U);
        message = PartyManager.inst.leaderInfo == null ? StringTable.GetStringTable(573U) : string.Format(StringTable.GetStringTable(1019U), PartyManager.inst.leaderInfo.Value.name);
        break;
      case ServerApiResult.CE_CHARACTER_IS_ALREADY_AFFILIATED_PARTY:
        title = StringTable.GetStringTable(572U);
        message = StringTable.GetStringTable(577U);
        break;
      default:
        // Any other result opens the window with an empty title and message.
        title = string.Empty;
        message = string.Empty;
        break;
    }
    OkWindowExec.Create(res =>
    {
      // The main UI stays hidden until the player confirms, since it was hidden in Awake.
      UIManager.MainUIVisible = true;
      Destroy(this.gameObject);
    }, title, message);
  }
}
