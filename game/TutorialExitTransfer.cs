/*
 * Asks the player to confirm leaving the tutorial, then asks the server to set the home to the
 * after-tutorial field and entrance. After the request it re-enables login notifications and marks
 * the tutorial complete in NetManager, whatever the result. On success it stores the new home
 * field and requests a map change to that field's entrance 1, or to the bare field when no
 * entrance data exists. On failure it shows an OK window and closes. Declining closes at once.
 */
using System.Collections;

using UnityEngine;

public class TutorialExitTransfer : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
        StartCoroutine(InitInfo());
    }

    private IEnumerator InitInfo()
    {
        // Starts as CONNECT_ERROR, so if the callback never writes a result the request counts as
        // failed.
        ServerApiResult result = ServerApiResult.CONNECT_ERROR;

        bool yes = false;
        YesNoExec ynw = YesNoExec.Create(delegate(bool _res) { yes = _res; },
                                         StringTable.GetStringTable(5053),
                                         StringTable.GetStringTable(5054)
                                         );

        while (ynw)
        {
            yield return null;
        }

        if (yes)
        {
            // The connect dialog covers only the server request and is removed before the result
            // is checked.
            CommonUtilBase.CreateConnectDialog();
            int fieldNo = 0;
            int entranceNo = 0;
            GetTutorialAfterHomeInfo(ref fieldNo, ref entranceNo);

            yield return CommonApi.ChangeHomeStart(changeResult => result = changeResult,
                                                   fieldNo,
                                                   entranceNo);

            CommonUtilBase.DeleteConnectDialog();


            // ゲームシステムメッセージ('%1'フィールドに移動できませんでした)のみは出さないようにする
            PlayerPrefs.DeleteKey(GameConstants.LOGIN_NOTIFY_DISABLE + PlayerController.inst.fieldPlayer.playerNo);
            GameSystemBase.NotifyEnable = true;

            // Set whether or not the home change succeeded.
            NetManager.inst.isCompleteTutorial = true;

            if (result == ServerApiResult.RESULT_SUCCESS)
            {
                NetManager.inst.homeFieldNo = fieldNo;

                // Looks up entrance 1 of the new field for position and angle.
                FieldEntranceElement element = GlobalResources.GLOBAL_RESOURCES.fieldEntranceData.find(fieldNo, 1);
                if (element != null)
                {
                    GameCommandApi.RequestCommand("mapchange", new object[]
                        {
                            element.field_no, element.position_x, element.position_y, element.position_z, element.angle
                        }
                    );
                }
                else
                {
                    GameCommandApi.RequestCommand("mapchange", new object[] { fieldNo });
                }
            }
            else
            {
                OkWindowExec _okw = OkWindowExec.Create(delegate(bool res) {},
                                                        StringTable.GetStringTable(5053),
                                                        StringTable.SystemUI1
                                                        );

                while (_okw)
                {
                    yield return null;
                }

                WindowClose();
            }
        }
        else
        {
            WindowClose();
            yield break;
        }
    }

    /// <summary>
    /// Clears the play block, shows the main UI and removes this object; the success path does not
    /// call it.
    /// </summary>
    private void WindowClose()
    {
        SceneManager.invalidGamePlay = false;
        UIManager.MainUIVisible = true;
        Destroy(gameObject);
    }

    private void GetTutorialAfterHomeInfo(ref int fieldNo, ref int entranceNo)
    {
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(
            GameConstants.TUTORIAL_AFTER_HOME
        );

        // Without the const entry the built-in field and entrance are used; an entry with
        // non-integer values makes int.Parse throw.
        fieldNo = (element != null) ? int.Parse(element.value[0])
            : 10002;
        entranceNo = (element != null) ? int.Parse(element.value[1])
            : 1;

    }
}
