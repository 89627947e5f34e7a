/*
 * Runs the skill boost use and cancel flows as Unity coroutines, and each flow reports its outcome
 * through an Action<bool> callback. The use flow fetches the character's current job experience
 * from the server and resolves the chosen boost table entry, falling back to the saved shortcut
 * setting. It then shows a confirmation menu, sends the boost request and refreshes the player's
 * boost state. The cancel flow asks a yes/no question, sends the cancel request and refreshes the
 * same state. Each dialog is awaited by polling its reference until it compares equal to null, so
 * the next step only runs after the player has dismissed it.
 */
using System.Collections;
using System;
using UnityEngine;

namespace SkillBoost
{
    //========================================================================
    // スキルブースト用処理クラス
    //========================================================================
    public class SkillBoostExec
    {
        //========================================================================
        // スキルブースト開始
        //
        // isShortCut			このメソッドがショートカットから呼び出されたかどうか
        // result				結果を返す
        // skillBoostTableIdx	選択したスキルブーストデータ
        //========================================================================
        public static IEnumerator UseSkillBoostExec(Action<bool> dst, int? skillBoostTableIdx, bool isShortCut = false)
        {
            // 初期化
            if (dst == null)
            {
                // A null callback is replaced by a no-op, so the dst(false) and dst(true) calls on
                // every exit path below need no null check.
                dst = res => { };
            }
            // When started from a shortcut, the stick flag is raised here and lowered only once
            // the user confirms use, so a cancelled confirmation returns with it still raised.
            if (isShortCut)
            {
                UIManager.stickActive = true;
            }

            // 残りJEXP取得
            int possessionJexp = 0;
            // The connecting dialog is shown while the status request is pending. possessionJexp
            // keeps 0 unless the response callback assigns it, and it is later shown next to the
            // entry's required amount.
            CommonUtilBase.CreateConnectDialog();
            yield return NetManager.inst.ExchangePacket((ChrStatResponsePacket res) =>
            {
                possessionJexp = res.inJobNowExp;
            }, new ChrStatRequestPacket());
            CommonUtilBase.DeleteConnectDialog();

            // スキルブーストの選択が無かった場合ショートカットで選択スキルブーストを取得する
            if (skillBoostTableIdx == null)
            {
                // A null index means no boost was passed in, so the one saved for the shortcut is
                // loaded instead.
                skillBoostTableIdx = CommonApi.LoadSkillBoostSetting();
            }

            // スキルブーストのデータ取得
            SkillBoostTableElement skillBoostElement = GlobalResources.GLOBAL_RESOURCES.skillBoostTableData.FindIdx((int)skillBoostTableIdx);
            // An index with no table entry is reported as ServerApiResult.FALSE, which the error
            // dialog maps to the generic connection-failure message, and the caller then gets
            // false.
            if (skillBoostElement == null)
            {
                yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(ServerApiResult.FALSE));
                dst(false);
                yield break;
            }
            
            // 確認画面生成
            SkillBoostConfirmUseMenu menu = SkillBoostConfirmUseMenu.Create();
            // The menu shows the entry's required job experience next to the amount just fetched,
            // plus the entry's effect and cool-down times.
            menu.SetJexp(skillBoostElement.needJobExp, possessionJexp);
            menu.SetSkillBoostEffectTime(skillBoostElement.effectTime, skillBoostElement.coolTime);
            
            // 結果取得
            bool isUse = false;
            // isUse stays false unless the menu reports true, so any close that does not report
            // true is handled as a cancel.
            menu.dstResult = res =>
            {
                isUse = res;
            };
            // WaitWhile re-evaluates the predicate each frame and lets the coroutine continue once
            // menu compares equal to null.
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return menu != null;
            }));

            // キャンセルした場合終了処理をして離脱
            if (!isUse)
            {
                dst(false);
                yield break;
            }
            else if (isShortCut)
            {
                UIManager.stickActive = false;
            }

            // スキルブースト悲愛の処理を受け取る
            CommonUtilBase.CreateConnectDialog();
            BoostAllSkillResponsePacket response = null;
            // The table index is cast to byte for the request packet, so only indices 0–255 can be
            // sent unchanged.
            yield return CommonUtilBase.StartCoroutine(TransferUseSkillBoost(boostResponse =>
            {
                response = boostResponse;
            }, (byte)skillBoostTableIdx));
            CommonUtilBase.DeleteConnectDialog();

            // 更新に失敗した場合エラーダイアログを表示する
            if (response.Result != ServerApiResult.OK)
            {
                // Any result other than OK shows the matching error dialog and returns false
                // without refreshing the boost state; this includes the job-experience and money
                // errors.
                yield return CommonUtilBase.StartCoroutine(UseErrorDialogExec(response.Result));
                dst(false);
                yield break;
            }

            // 成功ダイアログを生成
            OkWindowExec okWnd = OkWindowExec.Create((res =>
            {
            }), StringTable.GetStringTable(StringTable.TableData.SKILL_USE_TITLE), StringTable.GetStringTable(StringTable.TableData.SKILL_BOOST_USE_OK));
            // The success dialog is awaited first, so the player dismisses it before the local
            // boost state is refreshed.
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return okWnd != null;
            }));

            // 終了処理
            yield return TransfergetSkillBoostInfoList((SkillBoostInfoResponsePacket res) =>
            {
                // The refreshed server info replaces the player's boost state. The shortcut
                // manager is informed only when the player is boosted after the update, and
                // nothing is sent for the not-boosted case.
                PlayerController.inst.SetSkillBoostInfo(res);
                if (PlayerController.inst.isSkillBoost)
                {
                    ShortCutManager.m_inst.InformSkillBoost(true);
                }
            });
            dst(true);
        }

        //========================================================================
        // スキルブースト使用処理のパケットを送る
        //
        // skillBoostID		使用するスキルブーストのスキルテーブル番号
        //========================================================================
        private static IEnumerator TransferUseSkillBoost(Action<BoostAllSkillResponsePacket> dst, byte skillBoostID)
        {
            // Forwards the response to the caller's callback. The caller starts this as a nested
            // coroutine and waits for it to finish.
            yield return NetManager.inst.ExchangePacket((BoostAllSkillResponsePacket res) =>
            {
                dst(res);
            }, new BoostAllSkillRequestPacket(skillBoostID));
        }

        //========================================================================
        // スキルブースト使用時のエラーダイアログを表示
        //========================================================================
        private static IEnumerator UseErrorDialogExec(ServerApiResult result)
        {
            // 初期化
            string title = string.Empty;
            string msg = string.Empty;
            
            // エラーに対応した文字列を取得
            title = StringTable.GetStringTable(StringTable.TableData.SKILL_ERROR_NONE);
            // The title is always the SKILL_ERROR_NONE string, and the message depends on the
            // result. ERROR_SKILLBOOST_JOBEX gives SKILL_ERROR_SP, ERROR_SKILLBOOST_NOMONEY gives
            // SKILL_ERROR_MONEY, and anything else, such as FALSE, gives the connection-failure
            // text.
            switch(result)
            {
                case ServerApiResult.ERROR_SKILLBOOST_JOBEX:
                    msg = StringTable.GetStringTable(StringTable.TableData.SKILL_ERROR_SP);
                    break;
                case ServerApiResult.ERROR_SKILLBOOST_NOMONEY:
                    msg = StringTable.GetStringTable(StringTable.TableData.SKILL_ERROR_MONEY);
                    break;
                default:
                    msg = StringTable.GetStringTable(StringTable.TableData.COMMON_DLG_CONNECTION_FAIL_MSG);
                    break;
            }

            // ダイアログを作成
            OkWindowExec okWnd = OkWindowExec.Create((res =>
            {
            }), title, msg);
            // The coroutine ends only after the OK window is gone, so callers resume after the
            // player has dismissed the error.
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return okWnd != null;
            }));
        }
        
        //========================================================================
        // スキルブースト情報を取得する
        //========================================================================
        public static Coroutine TransfergetSkillBoostInfoList(Action<SkillBoostInfoResponsePacket> dst)
        {
            // Returns the Coroutine from ExchangePacket directly, so callers can yield on it
            // without StartCoroutine; both flows use it for their final refresh.
            return NetManager.inst.ExchangePacket((SkillBoostInfoResponsePacket res) =>
            {
                dst(res);
            }, new SkillBoostInfoRequestPacket());
        }

        //========================================================================
        // スキルブーストを解除する処理
        //========================================================================
        public static IEnumerator CancelSkillBoostExec(Action<bool> dst)
        {
            // 確認用ダイアログを表示
            bool isYes = false;
            // isYes stays false unless the dialog reports true. The buttons are relabelled Yes and
            // Cancel right after creation.
            YesNoExec wnd = YesNoExec.Create(new Action<bool>((isOK) =>
            {
                isYes = isOK;
            }), StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL), StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL_MSG));
            wnd.SetButtonText(StringTable.GetStringTable(StringTable.TableData.COMMON_DLG_YES), StringTable.GetStringTable(StringTable.TableData.COMMON_DLG_CANCEL));
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return wnd != null;
            }));

            // いいえを選択時は終了処理
            if (!isYes)
            {
                dst(false);
                yield break;
            }

            // スキルブースト解除
            CommonUtilBase.CreateConnectDialog();
            CancelSkillBoostResponsePacket response = null;
            // There is no local job-experience or table check on this path; the server result
            // alone decides success.
            yield return TransferCancelSkillBoost(res =>
            {
                response = res;
            });
            CommonUtilBase.DeleteConnectDialog();

            // 結果が成功以外は失敗として処理
            if (response.Result != ServerApiResult.OK)
            {
                // Failure shows the cancel error dialog and returns false before any state
                // refresh.
                yield return CommonUtilBase.StartCoroutine(CancelErrorDialogExec(response.Result));
                dst(false);
                yield break;
            }
            
            // 成功ダイアログを生成
            OkWindowExec okWnd = OkWindowExec.Create((res =>
            {
            }), StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL), StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL_OK));
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return okWnd != null;
            }));

            // 情報取得処理
            CommonUtilBase.CreateConnectDialog();
            // This refresh runs inside the connecting dialog and follows the same rule as the use
            // flow: the shortcut manager is informed only when isSkillBoost is true after the
            // update.
            yield return TransfergetSkillBoostInfoList((SkillBoostInfoResponsePacket res) =>
            {
                PlayerController.inst.SetSkillBoostInfo(res);
                if (PlayerController.inst.isSkillBoost)
                {
                    ShortCutManager.m_inst.InformSkillBoost(true);
                }
            });
            CommonUtilBase.DeleteConnectDialog();

            // 終了処理
            dst(true);
        }

        //========================================================================
        // スキルブースト解除のパケット処理
        //========================================================================
        private static Coroutine TransferCancelSkillBoost(Action<CancelSkillBoostResponsePacket> dst)
        {
            // Passes the caller's callback straight to ExchangePacket, so the caller receives the
            // raw response packet.
            return NetManager.inst.ExchangePacket(dst, new CancelSkillBoostRequestPacket());
        }

        //========================================================================
        // スキルブースト解除時のエラーダイアログを表示
        //========================================================================
        private static IEnumerator CancelErrorDialogExec(ServerApiResult result)
        {
            // 初期化
            string msg = string.Empty;
            
            // 現状失敗のみ対応したのでエラーによらず失敗として処理
            switch (result)
            {
                // Only ERROR_SKILLBOOST_RELEASE has its own message, SKILL_CANCEL_ERROR_OK. Every
                // other result shows the connection-failure text, always under the SKILL_CANCEL
                // title.
                case ServerApiResult.ERROR_SKILLBOOST_RELEASE:
                    msg = StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL_ERROR_OK);
                    break;
                default:
                    msg = StringTable.GetStringTable(StringTable.TableData.COMMON_DLG_CONNECTION_FAIL_MSG);
                    break;
            }

            // 結果表示
            OkWindowExec okWnd = OkWindowExec.Create((res =>
            {
            }), StringTable.GetStringTable(StringTable.TableData.SKILL_CANCEL), msg);
            yield return CommonUtilBase.StartCoroutine(new WaitWhile(() =>
            {
                return okWnd != null;
            }));
        }
    }
}
