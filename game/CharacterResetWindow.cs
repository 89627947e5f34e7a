/*
 * Confirms a character reset with the player and runs it against the server. "Yes" shows a connect
 * dialog and calls EventCharacterReset. On OK it restores default shortcuts when a ShortCutManager
 * exists, refreshes the player's avatar data, then shows a completion window. On any other result
 * it shows the result name as an error. Each path ends by closing the UI.
 */
using UnityEngine;

/// <summary>
///     キャラクターリセットの確認ウィンドウ
/// </summary>
public class CharacterResetWindow : UiPanelControl
{
    [SerializeField]
    private WindowManager m_window_manager;

	void Start()
	{
        //確認ウィンドウ表示
        m_window_manager.ShowYesNoWindow(this.gameObject,
                                         StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10000),
                                         StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10001),
                                         -9.0f,
                                         (bool res) =>
                                         {
                                             // Choosing "No" closes the window without contacting
                                             // the server.
                                             if (res)
                                             {
                                                CommonUtilBase.CreateConnectDialog();
                                                CommonApi.EventCharacterReset(
                                                    (ServerApiResult server_api_result) =>
                                                {
                                                     if (server_api_result == ServerApiResult.OK)
                                                     {
                                                        // Shortcut reset is skipped when no ShortCutManager
                                                        // instance exists.
                                                        if (ShortCutManager.m_inst != null)
                                                        {
                                                            ShortCutManager.m_inst.SetDefaultShortcutData();
                                                            ShortCutManager.m_inst.ShortCutButtonUpdate();
                                                        }

                                                        //  キャラ見た目のデータを更新
                                                        StartCoroutine(CommonApi.UpdatePlayerAvater(() =>
                                                        {
                                                            // On success the connect dialog stays up until the
                                                            // avatar refresh has finished, not just the reset
                                                            // call.
                                                            CommonUtilBase.DeleteConnectDialog();
                                                            //完了ウィンドウ
                                                            m_window_manager.ShowOKWindow(this.gameObject,
                                                                                            StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10002),
                                                                                            StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10003),
                                                                                            -9.0f,
                                                                                            () =>
                                                                                             {
                                                                                                 //ウィンドウを閉じる
                                                                                                 m_window_manager.CloseUI();
                                                                                              });
                                                        }));

                                                    }
                                                    else
                                                    {
                                                        // On failure the dialog is removed at once and the
                                                        // enum name of the result is shown as the message.
                                                        CommonUtilBase.DeleteConnectDialog();
                                                        // エラー
                                                        m_window_manager.ShowOKWindow(this.gameObject,
                                                            StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10004),
                                                            server_api_result.ToString(),
                                                            -9.0f,
                                                            () =>
                                                            {
                                                                //ウィンドウを閉じる
                                                                m_window_manager.CloseUI();
                                                            });
                                                    }
                                                });
                                             }
                                             else
                                             {
                                                 //ウィンドウを閉じる
                                                 m_window_manager.CloseUI();
                                             }
                                         },
                                         StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10005),
                                         StringTable.GetStringTable(StringTable.TableData.MSGID_1005_10006));
    }
} // class CharacterResetWindow
