/*
 * Decides whether to offer a rewarded store review prompt on iOS and Android, and shows it.
 * CheckReviewTask passes through to a platform switch that reports false on other platforms. The
 * shared check rejects the prompt when the reward was already received in this session, while the
 * app is under store review, when the platform settings disable it, or when the current field is
 * not the one named by a constant. ShowReviewPage asks the player, claims the reward from the
 * server, then opens the store. Both flows share isReceivedReward, which only the reward response
 * sets.
 */
using System;
using System.Collections;
using UnityEngine;

public static class ReviewReminder
{
    /// <summary>
    /// Static and held in memory only, so it starts false again after the app restarts. The getter
    /// is private: outside code can set it, but only this class reads it.
    /// </summary>
    public static bool isReceivedReward { private get; set; }


    public static IEnumerator CheckReviewTask(Action<bool> canShow, int fieldNo)
    {
        yield return CanShowReviewPage(canShow, fieldNo);
    }

    private static IEnumerator CanShowReviewPage(Action<bool> result,int fieldNo)
    {
        // iOS and Android both go through the same nested class; every other platform gets false
        // immediately.
        switch(Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                yield return ReviewReminderForiOS.CanShowReviewPage(result, fieldNo);
                break;
            default:
                result(false);
                break;
        }
    }

    /// <summary>
    /// レビュー促進メッセージを表示する
    /// </summary>
    public static IEnumerator ShowReviewPage()
    {
        // Platforms other than iOS and Android fall through without a prompt.
        switch(Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                yield return ReviewReminderForiOS.ShowReviewPageIOS();
                break;
            case RuntimePlatform.Android:
                yield return ReviewReminderForiOS.ShowReviewPageAndroid();
                break;
        }
    }

    /// <summary>
    /// iOSでのレビュー促進実装クラス
    /// </summary>
    static class ReviewReminderForiOS
    {
        /// <summary>
        /// レビュー促進メッセージを表示可能かどうかのフィールド番号表記キー
        /// </summary>
        private const string SHOW_REVIEW_FIELD_NO = "ShowReviewFieldNoForiOS";

        /// <summary>
        /// レビュー促進メッセージを表示出来るかどうか
        /// </summary>
        public static IEnumerator CanShowReviewPage(Action<bool> result, int fieldNo)
        {
            // The checks run in this order, and the first failing one reports false and stops, so
            // result is called exactly once per run.
            if (ReviewReminder.isReceivedReward)
            {
                result(false);
                yield break;
            }

            if (GameSystemBase.isUnderReview)
            {
                // 本番アプリを審査へ提出中
                result(false);
                yield break;
            }

            if (AvabelSetting.Instance.GetDataOnPlatform().IgnoreStoreReview)
            {// ストアからのレビュー誘導、提灯レビュー機能を無効にする
             // Bizステージでは実施しない
                result(false);
                yield break;
            }
            // The constant must exist and equal fieldNo. Example: a value of 12 allows the prompt
            // only when fieldNo is 12, and a missing constant never allows it.
            int? showNoticeFieldNo = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry(SHOW_REVIEW_FIELD_NO);
            if (!showNoticeFieldNo.HasValue || showNoticeFieldNo.Value != fieldNo)
            {// 初回トロフィー取得かつ、ゲームダウンロード時のフィールドではない場合は表示しない
                result(false);
                yield break;
            }

            // 表示可能
            result(true);
        }

        /// <summary>
        /// レビュー促進メッセージを表示する
        /// </summary>
        public static IEnumerator ShowReviewPageIOS()
        {
            bool isShow = false;

            // レビューメッセージを表示
            yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(
                (bool res) =>
                {
                    isShow = res;
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_3789),           // レビュー投稿で鞍を送ります
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_3790),           // レビュー投稿で鞍を送ります(本文)
                StringTable.GetStringTable(StringTable.TableData.COMMON_11),             // はい
                StringTable.GetStringTable(StringTable.TableData.COMMON_12)              // いいえ
                ));

            // Declining ends the flow with no network call and no store launch.
            if(!isShow)
            {
                yield break;
            }

            CommonUtilBase.CreateConnectDialog();

            // Auth is started only when there was no session, and EndAuth below runs only in that
            // case, so an existing login is left as it is.
            bool logined = NetManager.inst.isLogin;
            if (!logined)
            {
                yield return NetManager.inst.StartAuth();
            }

            // 報酬を獲得
            yield return NetManager.inst.ExchangePacket<IosReviewGainResponse>(
                (IosReviewGainResponse obj) =>
                {
                    // レビュー促進の報酬を既に受け取った,もしくは受け取れた
                    if (obj.result == ServerApiResult.SUCCEEDED || obj.result == ServerApiResult.ALREADY_RECEIVED)
                    {
                        // SUCCEEDED and ALREADY_RECEIVED both mark the reward as received, which
                        // makes later checks report false. Other results leave the flag unset, and
                        // the store still opens below.
                        ReviewReminder.isReceivedReward = true;
                    }
                },
                new IosReviewGainRequest(), 3);

            if (!logined)
            {
                NetManager.inst.EndAuth();
            }

            CommonUtilBase.DeleteConnectDialog();

            // ストアアプリ起動
            string review_url = string.Empty;
            // The store link format depends on whether the reported iOS system version is 7.0 or
            // higher; both forms embed GameConstants.iPhoneAppID.
            if (PluginUtil.GetIOSSystemVersion() >= 7.0f)
            {   // iOS7以上
                review_url = string.Format("itms-apps://itunes.apple.com/app/id{0}", GameConstants.iPhoneAppID);
            }
            else
            {   // iOS7未満
                review_url = string.Format("itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id={0}&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software", GameConstants.iPhoneAppID);
            }

            Application.OpenURL(review_url);
        }

        /// <summary>
        /// レビュー促進メッセージを表示する
        /// </summary>
        public static IEnumerator ShowReviewPageAndroid()
        {
            bool isShow = false;

            // レビューメッセージを表示
            yield return CommonUtilBase.StartCoroutine(CommonApiBase.YesNoDialogTask(
                (bool res) =>
                {
                    isShow = res;
                },
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_3789),           // レビュー投稿で鞍を送ります
                StringTable.GetStringTable(StringTable.TableData.SYSTEM_3790),           // レビュー投稿で鞍を送ります(本文)
                StringTable.GetStringTable(StringTable.TableData.COMMON_11),             // はい
                StringTable.GetStringTable(StringTable.TableData.COMMON_12)              // いいえ
                ));

            if (!isShow)
            {
                yield break;
            }

            CommonUtilBase.CreateConnectDialog();

            bool logined = NetManager.inst.isLogin;
            if (!logined)
            {
                yield return NetManager.inst.StartAuth();
            }

            // 報酬を獲得
            yield return NetManager.inst.ExchangePacket<GoogleReviewGainResponse>(
                (GoogleReviewGainResponse obj) =>
                {
                    // レビュー促進の報酬を既に受け取った,もしくは受け取れた
                    if (obj.result == ServerApiResult.SUCCEEDED || obj.result == ServerApiResult.ALREADY_RECEIVED)
                    {
                        ReviewReminder.isReceivedReward = true;
                    }
                },
                new GoogleReviewGainRequest(), 3);

            if (!logined)
            {
                NetManager.inst.EndAuth();
            }

            CommonUtilBase.DeleteConnectDialog();

            // ストアアプリ起動
            string review_url = AvabelSetting.Instance.GetDataOnPlatform().VersionupUrl;
            // Android opens the VersionupUrl from the platform settings instead of a built link.
            // This runs after the reward call whatever its result.
            Application.OpenURL(review_url);
        }
    }
}
