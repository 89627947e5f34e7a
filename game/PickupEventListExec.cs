/*
 * Decides whether to show the limited-time pickup event list and, if so, builds its field icon and
 * opens the list window. Create makes one GameObject carrying this component and keeps it in the
 * static instance. Unity then calls Start, which reads the player level, filters the global event
 * data by locale, display period, level and gacha availability, and destroys the object when
 * nothing is left. With events present, it registers an icon in town fields outside room editing
 * and opens the list window straight away when IsElapsedDisplayableTime says the daily display is
 * due, saving the server time in PlayerPrefs. OnDestroy clears the static instance and removes the
 * icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 期間限定イベント一覧/詳細オブジェクトを生成.
/// </summary>
public class PickupEventListExec : MonoBehaviour
{
    /// <summary>
    /// Stays null when IsCreateIcon refuses, and that is what IsCraetedIcon and SetIconVisible
    /// test.
    /// </summary>
    private PickupEventListIcon eventIcon = null;   // フィールド左側に表示するアイコン
    /// <summary>
    /// Copied from the player status in Start before filtering, because IsDispLevel compares
    /// against this field and never reads the status itself.
    /// </summary>
    private short  playerLv = 0;

    /// <summary>オブジェクト名.</summary>
    private static readonly string OBJECT_NAME = "PickupEventListExec";
    /// <summary>アイコンの表示許可するGlobalConstance.</summary>
    private static readonly string PERMIT_CONST_NAME = "NotDispLobbyFieldNo";
    /// <summary>前回表示日キー.</summary>
    private static readonly string PICKUP_DISPLAY_DATE_KEY = "PickupDisplayDate";

    /// <summary>Inst Instance.</summary>
    private static PickupEventListExec  instance = null;
    public static PickupEventListExec Instance { get { return instance; } }

    /// <summary>
    /// 生成許可チェック.
    /// </summary>
    public static bool  IsCreateField()
    {
        // A WvW world always refuses, even for a player who has cleared the tutorial; otherwise a
        // player controller must exist and its player must have cleared the tutorial.
        if(ServerInfo.currentServerInfo != null && GameConstants.IsWvWServer(ServerInfo.currentServerInfo.worldNo))
            return false;
        if(PlayerController.inst && TutorialClearAchieve.IsTutorialClearAchieve(PlayerController.inst.fieldPlayer.playerNo))
            return true;
        return false;
    }

    /// <summary>
    /// Inst生成.
    /// </summary>
    public static PickupEventListExec Create()
    {
        // 生成されてるかチェックする
        if(!instance) {
            // A new object is built only when none exists or the previous one was destroyed, so
            // repeated calls return the same component.
            instance = new GameObject().AddComponent<PickupEventListExec>();
            instance.gameObject.name = OBJECT_NAME;
        }
        return instance;
    }

    //------------------------------------------------------------------------------------------------

    /// <summary>
    /// Start.
    /// </summary>
    void  Start()
    {
        // Must run before GetDispEvent because the level filter reads playerLv; Start relies on
        // PlayerController.inst being set by the time Unity calls it.
        this.playerLv = PlayerController.inst.playerStatus.level;
        List<PickupEventElement>    eventList = this.GetDispEvent();
        // イベント未定
        if(eventList == null || eventList.Count <= 0) {
            // With nothing to show, the whole object goes away, and OnDestroy then clears the
            // static instance so a later Create starts over.
            Destroy(this.gameObject);
            return;
        }

        // イベントエリアのアイコン生成
        if(this.IsCreateIcon()) {
            this.eventIcon = PickupEventListIcon.Create();
            // The listener captures the list filtered in this Start, so each click opens a fresh
            // list window with that same list.
            this.eventIcon.OnCllickFunc.AddListener(() => {
                var listWindow = PickupEventListWindow.Create();
                listWindow.SetEventInfo(eventList);
            });
            UIManager.inst.mainUI.RegistEventIcon(UGUI.EventIconGridType.Sale, this.eventIcon.gameObject);
        }

        // 経過時間またはログインから起動しなおされたならダイアログ出力
        if(IsElapsedDisplayableTime()) {
            // The automatic window opens even when no icon was made, for example outside a town
            // field; saving the time right after stops it reopening until the daily rule passes
            // again.
            var listWindow = PickupEventListWindow.Create();
            listWindow.SetEventInfo(eventList);
            this.SaveDisplayDateTime();
        }
    }

    /// <summary>
    /// アイコンを生成許可するフィールドか.
    /// </summary>
    private bool  IsCreateIcon()
    {
        var fieldElem = SceneManager.currentField;
        // Only Town fields outside room editing get the icon.
        if(fieldElem.field_type != FieldType.Town || SceneManager.inst.isRoomEdit)
            return false;
        return true;
    }

    /// <summary>
    /// 前回表示から時間が経過・日替わりを跨いでいるか.
    /// </summary>
    public static bool  IsElapsedDisplayableTime()
    {
        string  loadDateTime = PlayerPrefs.GetString(PICKUP_DISPLAY_DATE_KEY, null);
        // A missing or empty key means the window has never been shown, so it is due.
        if(string.IsNullOrEmpty(loadDateTime))
            return true;
        // A stored value that is not a number makes Convert.ToInt64 throw here.
        DateTime    prevDate = DateTime.FromBinary(System.Convert.ToInt64(loadDateTime));
        DateTime    nowDate  = SceneManager.serverTimeManager.SeverTime;
        // When the server time is not after the saved time, the method falls through to false.
        if(nowDate > prevDate) {
            // 経過判定 24時間経過したら日替わりに関係なく表示する
            if((nowDate - prevDate).Days >= 1)
                return true;

            // 日替わり時間 4:00 を基準に判定
            if(4 <= nowDate.Hour) {
                // 前回表示から日付が経過していれば表示
                // 今回の表示は 4:00 以降のため、前回時間が 4:00 より前なら表示
                if((nowDate.Date - prevDate.Date).Days >= 1)
                    return true;
                // Example: saved at 02:00 and now 05:00 on the same day gives zero days and the
                // same date, but the saved hour 2 is before 4, so the window shows again.
                if(prevDate.Hour < 4)
                    return true;
            } else {
                // 今回の表示は 4:00 より前のため、前回時間が前日 4:00 より前なら表示
                if(prevDate < nowDate.Date.AddDays(-1).AddHours(4))
                    return true;
            }
        }
        // Example for the before-04:00 branch: saved at 05:00 and now 03:00 the next day is 22
        // hours apart, and the boundary is 04:00 on the saved day, which 05:00 is not before, so
        // the result is false.
        return false;
    }

    /// <summary>
    /// 表示日時を保存.
    /// </summary>
    private void  SaveDisplayDateTime()
    {
        DateTime    nowDate  = SceneManager.serverTimeManager.SeverTime;
        // Written with ToBinary so that FromBinary restores the same value, including its
        // DateTimeKind.
        PlayerPrefs.SetString(PICKUP_DISPLAY_DATE_KEY, nowDate.ToBinary().ToString());
    }

    /// <summary>
    /// 表示するイベント情報を取得.
    /// </summary>
    /// <returns> null / イベント情報リスト</returns>
    private List<PickupEventElement>  GetDispEvent()
    {
        // AdjustEventList builds a new list, so the global list's order is untouched, although
        // IsEventTerm writes display-date fallbacks into its elements.
        List<PickupEventElement>    eventList = GlobalResources.GLOBAL_RESOURCES.pickupEventData.eventLists;
        if(eventList == null || eventList.Count <= 0)
            return null;
        // locale違い・表示期間外・レベル条件外等を排除
        return this.AdjustEventList(eventList);
    }

    /// <summary>
    /// 開催予定を整理.
    /// </summary>
    /// <param name="eventList"> 開催予定 </param>
    private List<PickupEventElement>  AdjustEventList(List<PickupEventElement> eventList)
    {
        List<PickupEventElement>    enableEvent = new List<PickupEventElement>();
        // Compared by exact string equality with each event's locale, so an event whose locale
        // code differs is never shown.
        string      terminalLocale = CommonUtilBase.GetLocaleCode(CommonUtilBase.GetTerminalLocale());
        for(int i = 0; i < eventList.Count; i++) {
            // Each later check runs only while the event is still kept, so an event dropped by one
            // check skips the rest.
            bool    isIgnore = false;
            // locale確認
            if(eventList[i].locale != terminalLocale)
                isIgnore = true;
            // 期間確認
            if(!isIgnore && !this.IsEventTerm(eventList[i]))
                isIgnore = true;
            // レベル確認
            if(!isIgnore && !this.IsDispLevel(eventList[i]))
                isIgnore = true;
            // ガチャ情報の有無確認
            if(!isIgnore && !this.IsDispGacha(eventList[i]))
                isIgnore = true;
            // イベント確認
            if(!isIgnore)
                enableEvent.Add(eventList[i]);
        }
        // ソート
        enableEvent.Sort((PickupEventElement a, PickupEventElement b) => {return b.eventNo - a.eventNo;});  // 降順
        // The list comes back sorted by eventNo from highest to lowest because the comparator
        // returns b minus a; eventNos 3, 7, 5 come out as 7, 5, 3. When nothing passes, an empty
        // list is returned, which Start treats the same as no events.
        return enableEvent;
    }

    /// <summary>
    /// 期間判定.
    /// </summary>
    private bool  IsEventTerm(PickupEventElement eventItem)
    {
        // Server time is used, not the device clock, so changing the device clock does not move
        // the display period.
        DateTime    nowDate = SceneManager.serverTimeManager.SeverTime;
        bool        isStart = false;
        bool        isEnd = false;

        // 登録がない = 終日表示
        if(string.IsNullOrEmpty(eventItem.dispStartDate))
            eventItem.dispStartDate = eventItem.startDate;
        // Empty display dates fall back to the event's own dates, and the fallback is written into
        // the element, so later reads of it see the filled value.
        if(string.IsNullOrEmpty(eventItem.dispEndDate))
            eventItem.dispEndDate = eventItem.endDate;

        // A date that is still empty after the fallback places no bound on that side.
        if(string.IsNullOrEmpty(eventItem.dispStartDate)) {
            isStart = true;
        } else {
            DateTime date;
            // DateTime.TryParse uses the current culture, and a date it cannot parse hides the
            // event.
            if(DateTime.TryParse(eventItem.dispStartDate, out date) == true) {
                isStart = date <= nowDate;
            } else {
                isStart = false;
            }
        }

        if(string.IsNullOrEmpty(eventItem.dispEndDate)) {
            isEnd = true;
        } else {
            DateTime date;
            if(DateTime.TryParse(eventItem.dispEndDate, out date) == true) {
                isEnd = date >= nowDate;
            } else {
                isEnd = false;
            }
        }
        // Both bounds are inclusive: with a start of 10:00 and an end of 18:00, an event checked
        // at exactly 18:00 is still shown.
        return isStart && isEnd;
    }

    /// <summary>
    /// 表示レベル判定.
    /// </summary>
    private bool  IsDispLevel(PickupEventElement eventItem)
    {
        // 以上判定
        bool    isDispMin = false;
        bool    isDispMax = false;
        // Zero on a bound means no limit, and a negative bound matches neither branch, so it hides
        // the event. Example: a minimum of 10 and a maximum of 20 show the event at levels 15 and
        // 20 but not at 21.
        if(eventItem.dispMinLv == 0)
            isDispMin = true;
        else if(0 < eventItem.dispMinLv && eventItem.dispMinLv <= this.playerLv)
            isDispMin = true;

        // 以下判定
        if(eventItem.dispMaxLv == 0)
            isDispMax = true;
        else if(0 < eventItem.dispMaxLv && this.playerLv <= eventItem.dispMaxLv)
            isDispMax = true;

        return isDispMin && isDispMax;
    }

    /// <summary>
    /// ガチャ表示判定.
    /// </summary>
    private bool  IsDispGacha(PickupEventElement eventItem)
    {
        // Zero or a negative id means the event has no gacha link and is always kept.
        if(eventItem.gachaId <= 0)
            return true;    // id未設定

        // Events with a gacha link stay hidden until the gacha info list has been loaded.
        if(SceneManager.noticeSaleExec.manager.allGachaInfoList == null)    // 情報未取得
            return false;

        // Kept only when some loaded gacha has the same id.
        return SceneManager.noticeSaleExec.manager.allGachaInfoList.Exists((PaidShop.GachaDetailInfo gacha) => {
            return (gacha.gacha_id == eventItem.gachaId);
        });
    }

    //------------------------------------------------------------------------------------------------

    /// <summary>
    /// アイコン生成済みか.
    /// </summary>
    public bool IsCraetedIcon()
    {
        return this.eventIcon != null;
    }

    /// <summary>
    /// アイコンの表示切り替え.
    /// </summary>
    public void  SetIconVisible(bool isVisible)
    {
        // Unity's object test makes this a no-op when no icon was made or the icon was already
        // destroyed.
        if(this.eventIcon)
            this.eventIcon.gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// 削除時に呼ばれる.
    /// </summary>
    void  OnDestroy()
    {
        // Clearing instance lets Create build a new object; the icon is a separate object
        // registered with the main UI, so it is destroyed explicitly.
        instance = null;
        if(this.eventIcon)
            Destroy(this.eventIcon.gameObject);
    }
}
