/*
 * Builds one host object that owns the SDK callback receiver, starts the AppsFlyer SDK in Start
 * unless the platform settings or a development server turn it off, and then turns game milestones
 * into AppsFlyer rich events. Each report looks up the current PlayerController when it is called
 * and returns without sending when there is none. Every event value is a string, so numbers are
 * converted with ToString before sending.
 */
using System.Collections.Generic;
using UnityEngine;
using Avabel;
using Avabel.Context;

public class AppsFlyerService : MonoBehaviour
{
    /// <summary>
    /// Event parameter key for AlvotoAuthService.garnorexID, sent with the tutorial, dash quest
    /// and tower events.
    /// </summary>
    private const string ALVOTO_ID = "alvoto_id";

    private const string CHARA_NO = "chara_no";
    private const string CHARA_LEVEL = "chara_level";
    private const string CHARA_REBIRTH = "chara_rebith";
    private const string CHARA_JOB = "chara_job";

    private const string QUEST_ID = "quest_id";
    private const string QUEST_ACCEPT = "quest_accept";
    private const string QUEST_STOP = "quest_stop";
    private const string QUEST_FINISH = "quest_finish";

    public static AppsFlyerService Create()
    {
        AppsFlyerService me = null;

        // 初期化
        me = new GameObject("AppsFlyerService").AddComponent<AppsFlyerService>();

        // The callback object's name matches the receiver name passed to AppsFlyer.init in Start,
        // and it is parented under the service so the two share one hierarchy.
        var callback = new GameObject("AppsFlyerTrackerCallbacks").AddComponent<AppsFlyerTrackerCallbacks>();
        callback.transform.SetParent(me.transform);

        return me;
    }

    /// <summary>
    /// コンテキスト開始
    /// </summary>
    protected virtual void Start()
    {
        // Init is skipped when the platform data sets IgnoreAppsFlyer or on a development server;
        // the report methods below call the SDK either way.
        if (!AvabelSetting.Instance.GetDataOnPlatform().IgnoreAppsFlyer && !GameSystemBase.isDevelopServer)
        {
            AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
        }
    }

    /// <summary>
    /// 購入報告
    /// </summary>
    /// <param name="price"></param>
    /// <param name="contentType"></param>
    /// <param name="contentId"></param>
    /// <param name="currency"></param>
    public virtual void SendPurchase(double price, string contentType, string contentId, string currency)
    {
        // The standard AFInAppEvents keys let the purchase count as revenue, and the price is sent
        // as text like the other values.
        var eventValues = new Dictionary<string, string>
        {
            { AFInAppEvents.REVENUE, price.ToString(System.Globalization.CultureInfo.InvariantCulture) },
            { AFInAppEvents.CONTENT_TYPE, contentType },
            { AFInAppEvents.CONTENT_ID, contentId },
            { AFInAppEvents.CURRENCY, currency }
        };

        AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, eventValues);
    }

    /// <summary>
    /// クエスト完了報告
    /// </summary>
    public virtual void SendQuestFinish(int questId)
    {
        var controller = PlayerController.inst;
        if (!controller) return;

        var status = controller.playerStatus;
        // Quest finish also needs playerStatus, because it reports level, reincarnation count and
        // featureNo.
        if (status == null) return;

        var eventValues = new Dictionary<string, string>
        {
            { QUEST_ID, questId.ToString() },
            { CHARA_LEVEL, status.level.ToString() },
            { CHARA_REBIRTH, status.reincarnationCount.ToString() },
            { CHARA_JOB, status.featureNo.ToString() }
        };

        AppsFlyer.trackRichEvent(QUEST_FINISH, eventValues);
    }

    /// <summary>
    /// チュートリアル完了報告
    /// </summary>
    public virtual void SendTutorialFinish()
    {
        var controller = PlayerController.inst;
        if (!controller) return;

        var eventValues = new Dictionary<string, string>
        {
            { ALVOTO_ID, AlvotoAuthService.garnorexID },
            { CHARA_NO, controller.playerStatus.charaNo.ToString() }
        };

        AppsFlyer.trackRichEvent("tutorial_finish", eventValues);

        // The same milestone is also passed to AlvotoPushService after the AppsFlyer event call.
        AlvotoPushService.TutorialFinish();
    }

    /// <summary>
    /// 初回ダッシュクエスト完了報告
    /// </summary>
    public virtual void SendDashQuestFinish()
    {
        var controller = PlayerController.inst;
        if (!controller) return;

        var eventValues = new Dictionary<string, string>
        {
            { ALVOTO_ID, AlvotoAuthService.garnorexID },
            { CHARA_NO, controller.playerStatus.charaNo.ToString() }
        };

        AppsFlyer.trackRichEvent("dash_quest_finish", eventValues);

        AlvotoPushService.DashQuestFinish();
    }

    /// <summary>
    /// 塔の階層に到達
    /// </summary>
    public virtual void SendTowerArrival(int floor)
    {
        var controller = PlayerController.inst;
        if (!controller) return;

        // The floor goes into the event name, not the values, so each floor is its own event; for
        // example, floor 10 gives "tower_10f_arrival".
        var eventName = string.Format("tower_{0}f_arrival", floor);
        var eventValues = new Dictionary<string, string>
        {
            { ALVOTO_ID, AlvotoAuthService.garnorexID },
            { CHARA_NO, controller.playerStatus.charaNo.ToString() }
        };

        AppsFlyer.trackRichEvent(eventName, eventValues);
    }

    /// <summary>
    /// ディープリンク着弾報告処理の有効化
    /// </summary>
    protected virtual void createConversionDataListener()
    {
    }
}
