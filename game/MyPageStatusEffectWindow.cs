/*
 * Shows the player's active status effects in one window: a list of effect bars on the left and,
 * for the selected bar, a list of effect-detail bars. Awake builds fixed pools of both bar kinds,
 * all hidden. Start takes the first pool slot for the combined-total bar and then runs
 * GerBuffInfo. That coroutine fills further slots in order: party bonuses, the three support
 * courses (plus an all-courses bar), then item buffs. Each course it shows adds its constants into
 * courseParam, which SetTotalBonusParameter later adds to the live buff and party percentages.
 * Update redraws the selected bar's details every frame so remaining times keep counting down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// マイページステータス効果ウィンドウコントローラ
/// </summary>
public class MyPageStatusEffectWindow : UiPanelControl
{
	// 制御パラメータ
	private static readonly float STATUS_BAR_SIZE_Y = 80;			// ステータス効果バーの縦幅
	private static readonly float BUFF_BAR_SIZE_Y = 70;				// 効果内容バーの縦幅
	/// <summary>
	/// Size of the status bar pool built in Awake. When every slot is active, StatusBar_GetEmptyBar
	/// returns null and later effects are not shown.
	/// </summary>
	private static readonly int STATUS_BAR_NUM_MAX = 30;			// ステータス効果バーの最大数
	/// <summary>
	/// Size of the detail bar pool. Update stops filling once this many details are shown, even if
	/// the selected effect has more.
	/// </summary>
	private static readonly int BUFF_BAR_NUM_MAX = 11;				// 効果内容バーの最大数
	
	/// <summary>
	/// Dragging of the detail list is enabled only when the selected effect has at least this many
	/// entries. For example, 6 entries enables it and 5 leaves it disabled.
	/// </summary>
	private static readonly int BUFF_BAR_SCROLL_NUM = 6;			// 効果内容バーのスクロールが有効になる数

	/// <summary>
	/// Awake gives every status bar this object name, and OnChildClick matches clicks against it.
	/// </summary>
	private const string EffectBarName = "EffectBar";

	[SerializeField]
	private UILabel m_ItemEffectTitleLabel = null;        //!< アイテム効果テキストラベル

	[SerializeField]
	private UILabel m_StatusEffectTitleLabel = null;        //!< ステータス効果テキストラベル

	[SerializeField]
	private UILabel m_ButtonCloseLabel = null;        //!< ボタン用閉じるテキストラベル

	[SerializeField]
	private UIGrid m_BarRoot = null;					// ステータス効果バーのルート

	[SerializeField]
	private UIScrollBar m_BarSlider = null;				// ステータス効果バーのスライダー

	[SerializeField]
	private ScrollBarPanel_lambda m_BuffScrollBarPanel = null;			// 効果内容バーのスクロールパネル

	[SerializeField]
	private GameObject m_helpBookButton = null;

	/// <summary>
	/// Stays null unless an enabled content invite for this window points to a help book entry. In
	/// that case the help button is hidden and OnClickHelpBook does nothing.
	/// </summary>
	private HelpBookElement helpBookElement = null;

	// 操作関連
	private UIFocusableComponent m_FocusCom;	// フォーカス制御コンポーネント

	// その他
	private bool m_IsEnd = false;

	// ゲームデータ
	private List<MyPageStatusEffectBar> m_StatusBarList = null;     // ステータス効果バーのリスト
	/// <summary>
	/// Indexed in step with the effects of the selected bar: Update writes the n-th effect into the
	/// n-th detail bar.
	/// </summary>
	private List<MyPageBuffEffectBar> m_BuffEffectBarList = null;   // 効果内容バーのリスト

	private UITweener[] m_Tweens;

	/// <summary>
	/// The bar whose details Update renders each frame. It is null until EffectBar_Select runs, and
	/// while it is null Update does nothing.
	/// </summary>
	private MyPageStatusEffectBar m_SelectStatusEffectBar = null;   // 現在選択ステータス効果バー
	/// <summary>
	/// The pool slot taken first in Start. Because all slots start inactive, this is the first
	/// entry of m_StatusBarList, so it is also the bar selected automatically by GerBuffInfo.
	/// </summary>
	private MyPageStatusEffectBar totalEffectBar = null;			// 合計効果バー

	// パーティーボーナス情報
	private PartyGetBonusInfoResponse partyBonusInfo;
	
	/// <summary>
	/// Callback given to Create. Both close paths call it with Decide and destroy the window only
	/// when it is set.
	/// </summary>
	private System.Action<GameConstants.WindowResult> result;

	// コース特典パラメータの合計
	private totalCourseParam courseParam;
	// 全コース適用中かどうか
	private bool isAllCourse;

	/// <summary>
	/// Becomes true on close or back key, even when no callback is set and the window stays alive.
	/// </summary>
	public bool IsEnd
	{
		get { return m_IsEnd; }
	}

	/// <summary>
	/// Instantiates the window prefab under the UI root and stores the callback. Awake has already
	/// run on the new object by the time the callback is assigned here.
	/// </summary>
	public static MyPageStatusEffectWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		MyPageStatusEffectWindow createWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/MyPage/MyPageStatusEffectWindow").GetComponent<MyPageStatusEffectWindow>();
		createWindow.result = res;
		return createWindow;
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void Awake()
	{
		// Everything below builds hidden pools up front. Later code only activates, fills and
		// deactivates these bars and never creates or destroys them.
		base.Awake();

		m_StatusBarList = new List<MyPageStatusEffectBar>();
		// ステータス効果バーを作成する
		{
			for (int i = 0; i < STATUS_BAR_NUM_MAX; ++i)
			{
				// Each status bar is created under the grid root. The grid's Reposition calls in
				// GerBuffInfo then lay out whichever bars are active.
				GameObject barObj = CommonApiBase.CreateUi(m_BarRoot.gameObject, null, "ui/MyPage/MyPageStatusEffectBar", true);
				if (barObj != null)
				{
					// OnChildClick switches on the object name, so every status bar must carry
					// this shared name to be selectable.
					barObj.name = EffectBarName;

					// Links the bar to this window through panelControll. The click handling then
					// identifies it by the name set above.
					UiComponentControl com = barObj.AddComponent<UiComponentControl>();
					if (com != null)
					{
						com.panelControll = this;
					}

					MyPageStatusEffectBar effect = barObj.GetComponent<MyPageStatusEffectBar>();

					m_StatusBarList.Add(effect);

					// An inactive bar counts as a free slot for StatusBar_GetEmptyBar and is
					// skipped by StatusBar_GetUsedCount and SetTotalBonusParameter.
					CommonUtilBase.SetActiveRecursively(barObj, false);
				}
			}
		}

		m_BuffEffectBarList = new List<MyPageBuffEffectBar>();
		// バフ効果バーを作成する
		{
			for (int i = 0; i < BUFF_BAR_NUM_MAX; ++i)
			{
				GameObject buffObj = CommonApiBase.CreateUi(m_BuffScrollBarPanel.BarRoot.gameObject, null, "ui/MyPage/MyPageBuffEffectBar", true);
				if (buffObj != null)
				{
					// Registers the bar with the scroll panel before it is positioned and hidden.
					m_BuffScrollBarPanel.AddBar(buffObj);
					
					Vector3 v = buffObj.transform.localPosition;
					// Detail bars are stacked downward by a fixed pitch instead of using a grid.
					// For example, i = 3 gives y = -210.
					v.y = -BUFF_BAR_SIZE_Y * i;
                    v.z = 0;
					buffObj.transform.localPosition = v;

					MyPageBuffEffectBar buffEffect = buffObj.GetComponent<MyPageBuffEffectBar>();

					m_BuffEffectBarList.Add(buffEffect);

					// Hidden until Update fills it for the selected effect.
					CommonUtilBase.SetActiveRecursively(buffObj, false);
				}
			}
		}

		// Captured once here, because SetVisible replays these tweens forward or backward.
		m_Tweens = gameObject.GetComponents<UITweener>();

		// Plays the show animation as soon as the window is built.
		SetVisible(true);

		// The help button stays visible only if this lookup yields an enabled invite whose
		// help_book_id resolves to an entry.
		ContentInviteElement? contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.MypageStatusWindow);
		if (contentInvite != null)
		{
			if (contentInvite.Value.isEnable)
			{
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
			}
		}

		if (helpBookElement == null)
		{
			m_helpBookButton.SetActive(false);
		}

		// Builds the focus component from all pooled objects while they are still hidden.
		// GerBuffInfo later calls SetParts on it again once bars are active.
		SetFocus();

		// Created here so that Start's coroutine can call Reset on it and add course parameters
		// into it.
		courseParam = new totalCourseParam();
	}

	/// <summary>
	/// Runs after Awake, so the pool is ready. Taking the total bar before GerBuffInfo starts
	/// guarantees it occupies the first slot, ahead of party, course and item bars.
	/// </summary>
	void Start()
	{
		// テキスト初期化処理
		m_ItemEffectTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MyPage_ItemEffect);			// アイテム効果
		m_StatusEffectTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.MyPage_StatusEffect);		// ステータス効果
		m_ButtonCloseLabel.text = StringTable.GetStringTable(StringTable.TableData.MyPage_Close);					// 閉じる

		// 合計効果バー
		totalEffectBar = StatusBar_GetEmptyBar();
		// TimeHide suppresses a countdown for the total bar. The isTotal flag makes
		// EffectBar_Select recompute the totals whenever this bar is chosen.
		totalEffectBar.TimeHide = true;
		totalEffectBar.isTotal = true;
		totalEffectBar.SetParameter(StringTable.GetStringTable(StringTable.TableData.MyPage_TotalEffect),0);
		totalEffectBar.gameObject.SetActive(true);

		// The rest of the setup happens asynchronously through network calls, so the list fills in
		// after the window is already visible.
		StartCoroutine(GerBuffInfo());	// Buff情報の取得
	} // Start()

	/// <summary>
	/// Rewrites the detail bars every frame so remaining times follow the selected bar's elapsed
	/// counters. Bars that were hidden by EffectBar_Select and are not rewritten here stay hidden.
	/// </summary>
	void Update()
	{
		// アイテムの場合
		if (m_SelectStatusEffectBar != null)
		{
            // Shared index across both loops: timed effects fill the first detail bars, and
            // special effects continue from where those stop.
            int effectNum = 0;

			// 特殊効果バフ（テキストで効果を表示）
			if (m_SelectStatusEffectBar.EffectList != null) {
				// EffectList is null for bars without buff data, such as the total and party bars.
				// Only SpecialEffectList is shown for those.
				foreach (BuffExElement el in m_SelectStatusEffectBar.EffectList.list) {
					// Extra effects beyond the pool size are dropped rather than added.
					if (effectNum >= m_BuffEffectBarList.Count) {
						break;
					}
					MyPageBuffEffectBar effectBar = m_BuffEffectBarList[effectNum];
					int effectTime = 0;
					// Absolute effects count down the bar's shared absolute window. Other effects
					// use their own duration minus the bar's elapsed time. For example,
					// effect_time 3600 and TimeUse 1000 leave 2600.
					if ( el.effect_is_time_abs )
					{
						effectTime = m_SelectStatusEffectBar.TimeAbsEnd - ( int )m_SelectStatusEffectBar.TimeAbsUse;
					}
					else
					{
						effectTime = el.effect_time - ( int )m_SelectStatusEffectBar.TimeUse;
					}
					// Expired effects are still listed, with their time clamped to 0 instead of
					// going negative.
					if ( effectTime < 0 )
					{
						effectTime = 0;
					}
					// The detail bar's TimeHide follows the parent bar, so a course whose time is
					// hidden also hides the time on its details.
					effectBar.SetParameter( el.GetStringEffect(), effectTime );
					effectBar.TimeHide = m_SelectStatusEffectBar.TimeHide;
					CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
					
					effectNum++;
				}
			}

			// 特殊効果（主にスクリプト要素が関わる効果など効果時間を表示しないもの）
            foreach (string effect in m_SelectStatusEffectBar.SpecialEffectList)
            {
                // Same pool-size cap as the loop above.
                if (effectNum >= m_BuffEffectBarList.Count)
                {
                    break;
                }
				
                MyPageBuffEffectBar effectBar = m_BuffEffectBarList[effectNum];
                effectBar.SetParameter(effect, 0);
				// Special effects carry no duration, so their time is always hidden.
				effectBar.TimeHide = true;
                CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
                effectNum++;
            }
		}
	} // Update()

	// ボタンイベント
	public override void OnChildClick(GameObject _component)
	{
		// Clicks from child objects are routed by object name: the close button, the help button,
		// or any status bar, all of which share EffectBarName.
		switch (_component.name) {

		// ウィンドウを閉じる
		case "ButtonClose":
			// Marked as ended even if no callback exists. In that case the window is not
			// destroyed.
			m_IsEnd = true;
			
			// The window is destroyed only after the caller has been told the result.
			if (result != null) {
				result(GameConstants.WindowResult.Decide);
				Destroy(gameObject);
			}
			break;
			
		//チュートリアル表示
		case "HelpBookButton":
			OnClickHelpBook();
			break;

		// ステータス効果バーを選択
		case EffectBarName:
			// The clicked object is itself the bar, because Awake named the bar objects and not
			// their children.
			MyPageStatusEffectBar effectBar = _component.GetComponent<MyPageStatusEffectBar>();
			EffectBar_Select(effectBar);
			break;
		}
	} // OnChildClick()
	/// <summary>
	/// Hides this window while the help content is open and shows it again from the help callback.
	/// The window is not recreated, so its state and pools survive.
	/// </summary>
	void OnClickHelpBook()
	{
		if (helpBookElement == null)
		{
			return;
		}
		// Deactivating the GameObject also pauses Update, so the detail bars stop refreshing while
		// help is shown.
		gameObject.SetActive(false);
		HelpContentExec.Create((res) =>
		{
			gameObject.SetActive(true);
		}, helpBookElement);
	}


	// バック
	public override void OnBackKey()
	{
		// Same close path as the close button: it reports Decide and destroys the window only when
		// a callback is set.
		m_IsEnd = true;

		// 格結果を返す
		if (result != null) {
			result(GameConstants.WindowResult.Decide);
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Runs the whole fill sequence in order. Each step takes pool slots in the order it runs,
	/// which fixes the order of bars in the list.
	/// </summary>
	IEnumerator GerBuffInfo()
	{
		// Clears totals from any earlier run before the courses add their parameters again.
		courseParam.Reset();
		// Runs first so its bars come right after the total bar and partyBonusInfo is set before
		// the totals are computed.
		yield return StartCoroutine(GetPartyBonusBuff());		// 合計効果にも影響するパーティーボーナスから取得する
		// Lays out the party bars before the course and item requests finish.
		m_BarRoot.Reposition();
		yield return StartCoroutine(GetBuffExList());
		// Computed only after both requests, since it reads the active bars, the party info and
		// courseParam.
		SetTotalBonusParameter();
		// Selecting slot 0 selects the total bar taken in Start. This starts Update's detail
		// rendering and sets the scroll state.
		if (StatusBar_GetUsedCount() > 0) {
			EffectBar_Select(m_StatusBarList[0]);
		}
		m_BarRoot.Reposition();
		m_BuffScrollBarPanel.BarRoot.Reposition();
		// Re-registers the focus parts now that bars have been activated and laid out.
		m_FocusCom.SetParts(GetFocusObjList(),true);
	} // GerBuffInfo()

    /// <summary>
    /// 合計バフ効果パラメータ登録
    /// </summary>
    private void SetTotalBonusParameter()
    {
        // バフ効果のトータルを計算する
        int expPercent = 0;      // 報酬取得経験値増加比率
        // The three local sums hold percentages from live item buffs and party bonuses only.
        // Course percentages are added from courseParam when the result is passed to the total
        // bar.
        int jobExpPercent = 0;   // 報酬取得ジョブ経験値増加比率
        int dropPercent = 0;     // ドロップ増加比率

		// ステータスバーの状態から値を求める
		for ( int i = 0; i < m_StatusBarList.Count; i++)
		{
			// Inactive slots are free pool entries and contribute nothing.
			if ( !m_StatusBarList[i].gameObject.activeSelf ) continue;
			// Party and total bars have no EffectList, so their values reach the total only
			// through partyBonusInfo and courseParam.
			if ( m_StatusBarList[i].EffectList == null ) continue;

			List<BuffExElement> exEffectList = m_StatusBarList[i].EffectList.list;
			for ( int j = 0; j < exEffectList.Count; j++ )
			{
				// Uses the same remaining-time rule as Update, so the total matches what the
				// detail bars show.
				int effectTime = 0;
				if ( exEffectList[j].effect_is_time_abs )
				{
					effectTime = m_StatusBarList[i].TimeAbsEnd - ( int )m_StatusBarList[i].TimeAbsUse;
				}
				else
				{
					effectTime = exEffectList[j].effect_time - ( int )m_StatusBarList[i].TimeUse;
				}
				
				// Only effects with time left count. Unlike Update, where expired effects show 0,
				// here an expired effect adds nothing.
				if ( effectTime <= 0) continue;
				
				// Only drop, experience and job experience types are summed. Any other type is
				// ignored.
				BuffExElement.BuffExEffectType type = ( BuffExElement.BuffExEffectType )exEffectList[j].effect_type;
				if ( type == BuffExElement.BuffExEffectType.DropRataUp )
				{
					dropPercent += exEffectList[j].effect_value;
				}
				else if ( type == BuffExElement.BuffExEffectType.GetExpUp )
				{
					expPercent += exEffectList[j].effect_value;
				}
				else if ( type == BuffExElement.BuffExEffectType.GetJobExpUp )
				{
					jobExpPercent += exEffectList[j].effect_value;
				}
				else
				{
					// 現在増減なしが来たとしても何もしない
				}
			}
		}

		// Both party sources add into the same sums. For example, buffs of drop 10 and 20, full
		// party drop 5, no link drop and a course drop of 15 give a total drop of 50.
		if (partyBonusInfo != null) {
			expPercent += (partyBonusInfo.fullPartyExpPercentage + partyBonusInfo.linkBuffExpPercentage);
			jobExpPercent += (partyBonusInfo.fullPartyJobExpPercentage + partyBonusInfo.linkBuffJobExpPercentage);
			dropPercent += (partyBonusInfo.fullPartyDropPercentage + partyBonusInfo.linkBuffDropPercentage);
		}
		
        // UI処理
        totalEffectBar.SpecialEffectList.Clear();
        // The capacity and count fields come only from courses, while the three rate fields
        // combine courses, buffs and party bonuses.
        totalEffectBar.SetTotalBonusParameter(
			courseParam.exp + expPercent,			// 取得経験値
			courseParam.jobexp + jobExpPercent,		// 取得職業経験値
			courseParam.drop + dropPercent,			// 取得素材
			courseParam.bagCapacity,			// カバン上限最大数
			courseParam.auctionCapacity,		// 店舗設置上限
			courseParam.trade,					// 取引所
			courseParam.mail,					// メール添付数
			courseParam.bagStack,				// カバン内所持数
			courseParam.warehouseStack,			// 倉庫内所持数
			courseParam.shortCutMaxPage,		// ショートカットページ追加
			isAllCourse
        );
    } // SetTotalBonusParameter()

	// バフExリストを取得する
	IEnumerator GetBuffExList()
	{
		// Filled by the callback. It is read only after the exchange coroutine completes.
		BuffExListResponsePacket _buffExResPacket = null;
		// Waits for the buff list response before anything below runs.
		yield return NetManager.inst.ExchangePacket((BuffExListResponsePacket obj) =>
		{
			_buffExResPacket = obj;
		}, new BuffExListRequestPacket());

        // The course buff ids come from constant data: the first value of each entry, parsed as an
        // integer. A non-numeric value makes int.Parse throw.
        int buffIdCourse300 = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_300).value[0]);
        int buffIdCourse500 = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_500).value[0]);
        int buffIdCourse700 = int.Parse(GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BUFFEX_ACCOUNT_COURSE_700).value[0]);

        // ショップコース名称
        string strCourse300 = StringTable.GetStringTable(StringTable.TableData.MyPage_Course300); // 婚活サポート 300
        string strCourse500 = StringTable.GetStringTable(StringTable.TableData.MyPage_Course500); // 婚活サポート 500
        string strCourse700 = StringTable.GetStringTable(StringTable.TableData.MyPage_Course700); // 婚活サポート 700

        // Only on Android with Japanese text are the course names replaced by one of two alternate
        // sets. Which set is used depends on the platform flag or on the app name matching the
        // development app constant.
        if (Application.platform == RuntimePlatform.Android && StringTable.languageType == LanguageType.Japanese)
        {
            // 課金適用ユーザー判定
            if (GameSystemBase.IsTormeToPlatform || PluginUtil.GetAppliName().Equals(GameConstants.developAppName))
            {
                strCourse300 = StringTable.GetStringTable(StringTable.TableData.MyPage_CoursePlatformUser300);// 婚活ユーザー300
                strCourse500 = StringTable.GetStringTable(StringTable.TableData.MyPage_CoursePlatformUser500);// 婚活ユーザー500
                strCourse700 = StringTable.GetStringTable(StringTable.TableData.MyPage_CoursePlatformUser700);// 婚活ユーザー700
            }
            else
            {
                strCourse300 = StringTable.GetStringTable(StringTable.TableData.MyPage_CourseSupportUser300);// 婚活サポートユーザー300
                strCourse500 = StringTable.GetStringTable(StringTable.TableData.MyPage_CourseSupportUser500);// 婚活サポートユーザー500
                strCourse700 = StringTable.GetStringTable(StringTable.TableData.MyPage_CourseSupportUser700);// 婚活サポートユーザー700
            }
        }

        // Fresh instances act as placeholders. A course counts as present below only when its id
        // was matched in the packet or set from the course info.
        BuffExInfo course300 = new BuffExInfo();      // 婚活サポート
        BuffExInfo course500 = new BuffExInfo();
        BuffExInfo course700 = new BuffExInfo();
        // Set when a course comes only from the course info without a time limit, so its bar time
        // is greyed out.
        bool course300_TimeHide = false;			// 時間をグレーアウトするかどうか
        bool course500_TimeHide = false;        	// 時間をグレーアウトするかどうか
        bool course700_TimeHide = false;            // 時間をグレーアウトするかどうか

		// If an id appears more than once, the last matching entry wins.
		for (int i = 0; i < _buffExResPacket.BuffEx.Length; i++) {
            int id = _buffExResPacket.BuffEx[i].id;
            if (id == buffIdCourse300) {
                course300 = _buffExResPacket.BuffEx[i];
            }
            else if (id == buffIdCourse500) {
                course500 = _buffExResPacket.BuffEx[i];
            }
            else if (id == buffIdCourse700) {
                course700 = _buffExResPacket.BuffEx[i];
            }
        }
        // The course info request and the server time are skipped in the editor, so there the
        // course bars reflect only the buff list packet.
        if ( !Application.isEditor )
        {
            // 戻りで復活できるようにMyPageCourseInfoを取得しておく
            DateTime nowTime = new DateTime();
            // Server time is the reference for converting course end dates into remaining seconds.
            yield return CommonApi.GetServerTime((DateTime serverTime ) => { nowTime = serverTime; });
            
            MyPageCourseInfo _courseInfo = new MyPageCourseInfo();
            // Started on GameSystem rather than this window, so the request is driven by that
            // object's coroutine runner.
            yield return GameSystem.inst.StartCoroutine(MyPageCourseInfo.Request(_courseInfo, GameSystem.inst));
            // On a request error, the packet values are used unchanged.
            if ( !_courseInfo.IsRequestError )
            {
                // コース終了時間を上書きする
                if ( _courseInfo.IsCourseType_Normal300 || _courseInfo.IsCourseType_Normal350 )
                {
                    // Course300無料プランを取得した場合、course300を上書きする
                    course300.id = buffIdCourse300;
                    // A null time limit means the course has no end date. The bar is still shown,
                    // but with its time greyed out.
                    if ( _courseInfo.TimeLimit_Normal300 != null )
                    {
                        // Remaining seconds until the course ends. For example, an end two hours
                        // after server time gives 7200, and an end date in the past gives a
                        // negative value.
                        int buffoCourseTime = ( int )(_courseInfo.TimeLimit_Normal300 - nowTime).TotalSeconds;
                        
                        // The packet's remaining time is time_abs_end - time_abs_use. The override
                        // happens only when the course info gives more time. For example, 5000 -
                        // 2000 = 3000 is replaced by 7200, but a negative value never replaces it.
                        if ( 
                            // ボーナス時間が現在の残り時間よりも増えている場合に対応するため
                            buffoCourseTime > ( course300.time_abs_end - course300.time_abs_use )
                        )
                        {
                            // Setting end to the remaining seconds and use to 0 makes the bar show
                            // exactly that remaining time.
                            course300.time_abs_end = buffoCourseTime;
                            course300.time_abs_use = 0;
                        }
                        
                    }
                    else
                    {
                        // When the course carries no end date, the bar still appears, but with its
                        // time hidden.
                        course300_TimeHide = true;
                    }
                }
                // Same override rule as the 300 course. Only the Normal500 flag triggers it, while
                // the 300 branch also accepts Normal350.
                if ( _courseInfo.IsCourseType_Normal500 )
                {
                    // Course500無料プランを取得した場合、course500を上書きする
                    course500.id = buffIdCourse500;
                    if ( _courseInfo.TimeLimit_Normal500 != null )
                    {
                        int buffoCourseTime = ( int )(_courseInfo.TimeLimit_Normal500 - nowTime).TotalSeconds;
                        if ( 
                            // ボーナス時間が現在の残り時間よりも増えている場合に対応するため
                            buffoCourseTime > ( course500.time_abs_end - course500.time_abs_use )
                        )
                        {
                            course500.time_abs_end = buffoCourseTime;
                            course500.time_abs_use = 0;
                        }
                        
                    }
                    else
                    {
                        course500_TimeHide = true;
                    }
                }
                // Same override rule, applied to the 700 course.
                if ( _courseInfo.IsCourseType_Normal700 )
                {
                    // Course700無料プランを取得した場合、course700を上書きする
                    course700.id = buffIdCourse700;
                    if ( _courseInfo.TimeLimit_Normal700 != null )
                    {
                        int buffoCourseTime = ( int )(_courseInfo.TimeLimit_Normal700 - nowTime).TotalSeconds;
                        if ( 
                            // ボーナス時間が現在の残り時間よりも増えている場合に対応するため
                            buffoCourseTime > ( course700.time_abs_end - course700.time_abs_use )
                        )
                        {
                            course700.time_abs_end = buffoCourseTime;
                            course700.time_abs_use = 0;
                        }
                        
                    }
                    else
                    {
                        course700_TimeHide = true;
                    }
                }
            }
        }
        
        // 婚活サポート300
        if (course300.id == buffIdCourse300) {
            // Each course takes the next free slot. If the pool is full, the bar is not shown and
            // its parameters are not added to the totals.
            MyPageStatusEffectBar effectBar = StatusBar_GetEmptyBar();
            if (effectBar != null) {
                // Passes the possibly overridden end and use values, so the bar counts down from
                // the larger remaining time.
                effectBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course300, strCourse300, course300.time_abs_end, course300.time_abs_use);
                effectBar.TimeHide = course300_TimeHide;
                CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
                // 課金したユーザー特典の設定
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course300);
            }
        }

        // 婚活サポート500
        if (course500.id == buffIdCourse500) {
            MyPageStatusEffectBar effectBar = StatusBar_GetEmptyBar();
            if (effectBar != null) {
                effectBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course500, strCourse500, course500.time_abs_end, course500.time_abs_use);
                effectBar.TimeHide = course500_TimeHide;
                CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
                // 課金したユーザー特典の設定
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course500);
            }
        }

        // 婚活サポート700
        if (course700.id == buffIdCourse700) {
            MyPageStatusEffectBar effectBar = StatusBar_GetEmptyBar();
            if (effectBar != null) {
                effectBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.Course700, strCourse700, course700.time_abs_end, course700.time_abs_use);
                effectBar.TimeHide = course700_TimeHide;
                CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
                // 課金したユーザー特典の設定
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.Course700);
            }
        }

		// 全コースバフバフがかかっているとき・・・
        if (course300.id == buffIdCourse300 && course500.id == buffIdCourse500 && course700.id == buffIdCourse700) {
            // Shown only when all three courses are present. This adds a further bar and a further
            // set of course constants on top of the three already summed.
            MyPageStatusEffectBar effectBar = StatusBar_GetEmptyBar();
            if (effectBar != null) {
                effectBar.SetShopCourseParameter(MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll, StringTable.GetStringTable(StringTable.TableData.MyPage_CourseAll), 0, 0);
                effectBar.TimeHide = true;
                CommonUtilBase.SetActiveRecursively(effectBar.gameObject, true);
                // 課金したユーザー特典の設定
                SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll);
                // Passed to the total bar along with the parameters.
                isAllCourse = true;
            }
        }

		// Each remaining buff entry gets its own bar until the pool runs out.
		for (int i = 0; i < _buffExResPacket.BuffEx.Length; i++) {
			// The free slot is taken before the skip checks. A skipped entry leaves that slot
			// inactive, and the next iteration receives the same slot again.
			MyPageStatusEffectBar buffbar = StatusBar_GetEmptyBar();
            // Once the pool is exhausted, all later item buffs are dropped.
            if (buffbar == null) break;	// 空のバーが無い場合はループを抜ける
                                        // コース用には作らない
            if (_buffExResPacket.BuffEx[i].id == buffIdCourse300
                || _buffExResPacket.BuffEx[i].id == buffIdCourse500
                || _buffExResPacket.BuffEx[i].id == buffIdCourse700) continue;
			// 俺嫁情報はスキップ
			BuffExElementList BuffExElementList = GlobalResources.GLOBAL_RESOURCES.buffExData.find(_buffExResPacket.BuffEx[i].id);
			// Entries whose first element is of the OreYomeInfo type get no bar. The check assumes
			// all elements for one id share the same type.
			if ( BuffExElementList != null )
			{
				if ( BuffExElementList.list.Count > 0 )
				{
					// BuffExElementList.listは同じIDなら一緒
					if ( BuffExElementList.list[0].effect_type == ( int )BuffExElement.BuffExEffectType.OreYomeInfo )
					{
						continue;
					}
				}
			}
            // The first argument is the entry's position in the packet plus one. Skipped entries
            // still advance it, so the values can have gaps.
            buffbar.SetParameter(i + 1, _buffExResPacket.BuffEx[i].id, _buffExResPacket.BuffEx[i].time_end, _buffExResPacket.BuffEx[i].time_use, _buffExResPacket.BuffEx[i].item_no, _buffExResPacket.BuffEx[i].time_abs_end, _buffExResPacket.BuffEx[i].time_abs_use);
			
			CommonUtilBase.SetActiveRecursively(buffbar.gameObject, true);
		}
	} // GetBuffExList()

	// 無料パーティーボーナスのBuffを取得して、表示する
	IEnumerator GetPartyBonusBuff()
	{
		// The callback sets partyBonusInfo, which SetTotalBonusParameter also reads later.
		yield return CommonApi.PartyGetBonusInfoStart((PartyGetBonusInfoResponse res) => { partyBonusInfo = res; });

		// Without a response no party bars are added, and the totals leave the party sums out.
		if (partyBonusInfo == null) {
			yield break;
		}
		
		// A bar is added only when some full party percentage is positive. When all are zero, no
		// bar is shown, but the totals still add those zero values.
		if (partyBonusInfo.fullPartyDropPercentage > 0 || partyBonusInfo.fullPartyExpPercentage > 0 || partyBonusInfo.fullPartyJobExpPercentage > 0) {
			MyPageStatusEffectBar bar = StatusBar_GetEmptyBar();
			if (bar != null) {
				bar.SetParameter(StringTable.GetStringTable(StringTable.TableData.MyPage_FullPartyBonus), 0);
				bar.SetPartyBonusParameter(partyBonusInfo.fullPartyExpPercentage, partyBonusInfo.fullPartyJobExpPercentage, partyBonusInfo.fullPartyDropPercentage);
				bar.gameObject.SetActive(true);
			}
		}

		// Link buff bonuses get their own bar under the same positive-value rule.
		if (partyBonusInfo.linkBuffExpPercentage > 0 || partyBonusInfo.linkBuffJobExpPercentage > 0 || partyBonusInfo.linkBuffDropPercentage > 0) {
			MyPageStatusEffectBar bar = StatusBar_GetEmptyBar();
			if (bar != null) {
				bar.SetParameter(StringTable.GetStringTable(StringTable.TableData.MyPage_LinkBuffBonus), 0);
				bar.SetPartyBonusParameter(partyBonusInfo.linkBuffExpPercentage, partyBonusInfo.linkBuffJobExpPercentage, partyBonusInfo.linkBuffDropPercentage);
				bar.gameObject.SetActive(true);
			}
		}
	} // GetPartyBonusBuff()
	
	/// <summary>
	/// Returns the first inactive bar in creation order, or null when all are in use. This is why
	/// the order of calls fixes the order of bars in the list.
	/// </summary>
	private MyPageStatusEffectBar StatusBar_GetEmptyBar()
	{
		foreach (MyPageStatusEffectBar it in m_StatusBarList) {
			if (it.gameObject.activeSelf == false) {
                return it;
			}
		}

		return null;
	}

	/// <summary>
	/// Counts active bars. GerBuffInfo uses it to decide whether anything can be selected.
	/// </summary>
	private int StatusBar_GetUsedCount()
	{
		int cnt = 0;

		foreach (MyPageStatusEffectBar it in m_StatusBarList) {
			if (it.gameObject.activeSelf == true) {
				cnt++;
			}
		}

		return cnt;
	}

	/// <summary>
	/// A null bar is ignored. Otherwise every bar is deselected before the new one is marked, so
	/// only one bar is ever selected.
	/// </summary>
	private void EffectBar_Select(MyPageStatusEffectBar _bar)
	{
		if (_bar == null) {
			return;
		}

		// 状態を変更する
		foreach (MyPageStatusEffectBar it in m_StatusBarList) {
			if (it != null) {
				it.SetSelect(false);
			}
		}
		// From the next frame on, Update renders this bar's details.
		m_SelectStatusEffectBar = _bar;
		m_SelectStatusEffectBar.SetSelect(true);

		// 効果を消す
		foreach (MyPageBuffEffectBar it in m_BuffEffectBarList) {
			// Hides every detail bar, so details left from the previous selection vanish. Update
			// then shows only as many as the new bar has.
			CommonUtilBase.SetActiveRecursively(it.gameObject, false);
		}

		// 合計値
		if (_bar.isTotal) {
			// The totals are recomputed each time the total bar is chosen, so expired buffs drop
			// out since the last selection.
			SetTotalBonusParameter();
		}
		
		// The scroll position is reset before drag is enabled or disabled for the new content.
		m_BuffScrollBarPanel.ScrollReset();
		BuffEffectListScrollSetting();
	}
	
	/// <summary>
	/// 表示アニメーション再生
	/// </summary>
	public void SetVisible(bool enable)
	{
		// Plays each captured tween forward to show the window or backward to hide it.
		foreach (UITweener tween in m_Tweens) {
			if(tween != null) tween.Play(enable);
		}
	}
	// 効果バースクロールパネル設定
	void BuffEffectListScrollSetting()
	{
		// Counts special effects plus timed effects, the same entries Update renders, to decide
		// whether dragging is needed.
		int listCnt = m_SelectStatusEffectBar.SpecialEffectList.Count;
		if (m_SelectStatusEffectBar.EffectList != null) {
			listCnt += m_SelectStatusEffectBar.EffectList.list.Count;
		}

		// For example, 4 special and 2 timed effects make 6, which reaches the limit and enables
		// dragging.
		m_BuffScrollBarPanel.draggablePanel.enabled = (listCnt >= BUFF_BAR_SCROLL_NUM)? true:false;
	}
	/// <summary>
	/// Focus order is all detail bars, then the close button, then all status bars. Inactive pooled
	/// bars are included as well.
	/// </summary>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		m_BuffEffectBarList.ForEach((i) =>
		                            {
										list.Add(i.gameObject);
		});
										
		// The close label's parent object serves as the close button target.
		list.Add(m_ButtonCloseLabel.transform.parent.gameObject); // 閉じるボタン
		m_StatusBarList.ForEach((i) =>
		                            {
										list.Add(i.gameObject);
		});
		return list;
	}
	/// <summary>
	/// Creates the focus component over the current objects. The HORIZONTAL_TOP mode is passed to
	/// that component.
	/// </summary>
	public void SetFocus()
	{
		// The result replaces m_FocusCom, which GerBuffInfo later updates with SetParts.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZONTAL_TOP, base.gameObject);
	}

	// ユーザー課金特典によるボーナスパラメーターの加算
    private void SetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType courseType) {
        // Looks up the constants for one course type and adds them field by field into the running
        // total.
        totalCourseParam itemTotalCourseParam = GetCourseParam(courseType);
        // The + operator builds a new instance, so the reference in courseParam is replaced rather
        // than changed in place.
        courseParam += itemTotalCourseParam;
    }

	// パラメータ取得サブ関数
    private totalCourseParam GetCourseParam(MyPageStatusEffectBar.SetShopCourseParameterType courseType) {
        // Starts at zero, so any constant that is absent or not requested leaves its field at 0.
        totalCourseParam itemTotalCourseParam = new totalCourseParam();

        // ショップコース関連の定数取得
        ConstElement DROP_RATE_COURSE_300 = null;			// コース300ドロップ率
        ConstElement EXP_RATE_COURSE_300 = null;			// コース300経験値
        ConstElement BAG_LIMIT_NUM_COURSE_300 = null;		// コース300バック限界値
        ConstElement JOBEXP_RATE_COURSE_300  = null;		// ジョブ経験値
        ConstElement AUCTION_ADD_NUM_COURSE_300  = null;	// オークション出品上限数
        ConstElement TRADE_ADD_NUM_COURSE_300  = null;		// 取引所取得上限数
        ConstElement MAIL_APPEND_ADD_NUM_COURSE_300  = null;// メール添付上限数
        ConstElement BAG_ITEM_STACK_ADD_COURSE_300  = null;	// カバンスタック数
        ConstElement WAREHOUSE_ITEM_STACK_ADD_COURSE_300  = null;	// 倉庫追加数

        ConstElement DROP_RATE_COURSE_500 = null;			// コース500ドロップ率
        ConstElement EXP_RATE_COURSE_500 = null;			// コース500経験値
        ConstElement BAG_LIMIT_NUM_COURSE_500 = null;		// コース500バック限界値		
        ConstElement JOBEXP_RATE_COURSE_500  = null;		// ジョブ経験値		
        ConstElement AUCTION_ADD_NUM_COURSE_500  = null;	// オークション出品上限数		
        ConstElement TRADE_ADD_NUM_COURSE_500  = null;		// 取引所取得上限数		
        ConstElement MAIL_APPEND_ADD_NUM_COURSE_500  = null;// メール添付上限数
        ConstElement BAG_ITEM_STACK_ADD_COURSE_500  = null;	// カバンスタック数		
        ConstElement WAREHOUSE_ITEM_STACK_ADD_COURSE_500  = null;	// 倉庫追加数

        ConstElement DROP_RATE_COURSE_700 = null;			// コース700ドロップ率
        ConstElement EXP_RATE_COURSE_700 = null;			// コース700経験値		
        ConstElement BAG_LIMIT_NUM_COURSE_700 = null;		// コース700バック限界値		
        ConstElement JOBEXP_RATE_COURSE_700  = null;		// ジョブ経験値		
        ConstElement AUCTION_ADD_NUM_COURSE_700  = null;	// オークション出品上限数		
        ConstElement TRADE_ADD_NUM_COURSE_700  = null;		// 取引所取得上限数		
        ConstElement MAIL_APPEND_ADD_NUM_COURSE_700  = null;// メール添付上限数
        ConstElement BAG_ITEM_STACK_ADD_COURSE_700  = null;	// カバンスタック数		
        ConstElement WAREHOUSE_ITEM_STACK_ADD_COURSE_700  = null;	// 倉庫追加数

        ConstElement DROP_RATE_COURSE_ALL = null;			// コースAllドロップ率		
        ConstElement EXP_RATE_COURSE_ALL = null;			// コースAll	経験値	
        ConstElement BAG_LIMIT_NUM_COURSE_ALL = null;		// コースAllバック限界値	
        ConstElement JOBEXP_RATE_COURSE_ALL  = null;		// ジョブ経験値	
        ConstElement AUCTION_ADD_NUM_COURSE_ALL  = null;	// オークション出品上限数	
        ConstElement TRADE_ADD_NUM_COURSE_ALL  = null;		// 取引所取得上限数	
        ConstElement MAIL_APPEND_ADD_NUM_COURSE_ALL  = null;// メール添付上限数
        ConstElement BAG_ITEM_STACK_ADD_COURSE_ALL  = null;	// カバンスタック数	
        ConstElement WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL  = null;	// 倉庫追加数
		ConstElement global_shortCutPageMax  = null;		// ショートカットページ最大値

        // Only the case for the requested type fetches its constants. The other sets stay null,
        // and the matching assignment blocks below do nothing.
        switch(courseType) {
        case MyPageStatusEffectBar.SetShopCourseParameterType.Course300: // ショップコース300
            // const情報取得
            DROP_RATE_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_300); // パーセンテージ
            EXP_RATE_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_300);// パーセンテージ
            BAG_LIMIT_NUM_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_300); // 額
            JOBEXP_RATE_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_300); // パーセンテージ
            AUCTION_ADD_NUM_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_300); // 額
            TRADE_ADD_NUM_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_300); // 額
            MAIL_APPEND_ADD_NUM_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_300); // 額
            BAG_ITEM_STACK_ADD_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_300); // 額
            WAREHOUSE_ITEM_STACK_ADD_COURSE_300 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_300); // 額
            break;
        case MyPageStatusEffectBar.SetShopCourseParameterType.Course500: // ショップコース500
            // const情報取得
            DROP_RATE_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_500); // パーセンテージ
            EXP_RATE_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_500);// パーセンテージ
            BAG_LIMIT_NUM_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_500); // 額
            JOBEXP_RATE_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_500); // パーセンテージ
            AUCTION_ADD_NUM_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_500); // 額
            TRADE_ADD_NUM_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_500); // 額
            MAIL_APPEND_ADD_NUM_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_500); // 額
            BAG_ITEM_STACK_ADD_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_500); // 額
            WAREHOUSE_ITEM_STACK_ADD_COURSE_500 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_500); // 額
            break;
        case MyPageStatusEffectBar.SetShopCourseParameterType.Course700: // ショップコース700
            // const情報取得
            DROP_RATE_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_700); // パーセンテージ
            EXP_RATE_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_700);// パーセンテージ
            BAG_LIMIT_NUM_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_700); // 額
            JOBEXP_RATE_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_700); // パーセンテージ
            AUCTION_ADD_NUM_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_700); // 額
            TRADE_ADD_NUM_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_700); // 額
            MAIL_APPEND_ADD_NUM_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_700); // 額
            BAG_ITEM_STACK_ADD_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_700); // 額
            WAREHOUSE_ITEM_STACK_ADD_COURSE_700 = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_700); // 額
            break;
        case MyPageStatusEffectBar.SetShopCourseParameterType.CourseAll: // ショップコースオール
            // const情報取得
            DROP_RATE_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.DROP_RATE_COURSE_ALL); // パーセンテージ
            EXP_RATE_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.EXP_RATE_COURSE_ALL);// パーセンテージ
            BAG_LIMIT_NUM_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_LIMIT_NUM_COURSE_ALL); // 額
            JOBEXP_RATE_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.JOBEXP_RATE_COURSE_ALL); // パーセンテージ
            AUCTION_ADD_NUM_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.AUCTION_ADD_NUM_COURSE_ALL); // 額
            TRADE_ADD_NUM_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.TRADE_ADD_NUM_COURSE_ALL); // 額
            MAIL_APPEND_ADD_NUM_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.MAIL_APPEND_ADD_NUM_COURSE_ALL); // 額
            BAG_ITEM_STACK_ADD_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.BAG_ITEM_STACK_ADD_COURSE_ALL); // 額
            WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL = GlobalResources.GLOBAL_RESOURCES.constData.Find(GameConstants.WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL); // 額
			// The shortcut page constant is fetched only for the all-courses bonus, so the other
			// courses add no shortcut pages.
			global_shortCutPageMax = GlobalResources.GLOBAL_RESOURCES.constData.Find("ShortcutPageMax"); // グローバルの最大数
            break;
        }

        // 取得variable格納
        if (DROP_RATE_COURSE_300 != null) itemTotalCourseParam.drop = int.Parse(DROP_RATE_COURSE_300.value[0]);
        // Each value is the first entry of its constant, parsed as an integer. At most one
        // course's block of assignments takes effect for a given call.
        if (EXP_RATE_COURSE_300 != null) itemTotalCourseParam.exp = int.Parse(EXP_RATE_COURSE_300.value[0]);
        if (JOBEXP_RATE_COURSE_300 != null) itemTotalCourseParam.jobexp = int.Parse(JOBEXP_RATE_COURSE_300.value[0]);
        if (BAG_LIMIT_NUM_COURSE_300 != null) itemTotalCourseParam.bagCapacity = int.Parse(BAG_LIMIT_NUM_COURSE_300.value[0]);
        if (AUCTION_ADD_NUM_COURSE_300 != null) itemTotalCourseParam.auctionCapacity = int.Parse(AUCTION_ADD_NUM_COURSE_300.value[0]);
        if (TRADE_ADD_NUM_COURSE_300 != null) itemTotalCourseParam.trade = int.Parse(TRADE_ADD_NUM_COURSE_300.value[0]);
        if (MAIL_APPEND_ADD_NUM_COURSE_300 != null) itemTotalCourseParam.mail = int.Parse(MAIL_APPEND_ADD_NUM_COURSE_300.value[0]);
        if (BAG_ITEM_STACK_ADD_COURSE_300 != null) itemTotalCourseParam.bagStack = int.Parse(BAG_ITEM_STACK_ADD_COURSE_300.value[0]);
        if (WAREHOUSE_ITEM_STACK_ADD_COURSE_300 != null) itemTotalCourseParam.warehouseStack = int.Parse(WAREHOUSE_ITEM_STACK_ADD_COURSE_300.value[0]);
        if (DROP_RATE_COURSE_500 != null) itemTotalCourseParam.drop = int.Parse(DROP_RATE_COURSE_500.value[0]);
        if (EXP_RATE_COURSE_500 != null) itemTotalCourseParam.exp = int.Parse(EXP_RATE_COURSE_500.value[0]);
        if (JOBEXP_RATE_COURSE_500 != null) itemTotalCourseParam.jobexp = int.Parse(JOBEXP_RATE_COURSE_500.value[0]);
        if (BAG_LIMIT_NUM_COURSE_500 != null) itemTotalCourseParam.bagCapacity = int.Parse(BAG_LIMIT_NUM_COURSE_500.value[0]);
        if (AUCTION_ADD_NUM_COURSE_500 != null) itemTotalCourseParam.auctionCapacity = int.Parse(AUCTION_ADD_NUM_COURSE_500.value[0]);
        if (TRADE_ADD_NUM_COURSE_500 != null) itemTotalCourseParam.trade = int.Parse(TRADE_ADD_NUM_COURSE_500.value[0]);
        if (MAIL_APPEND_ADD_NUM_COURSE_500 != null) itemTotalCourseParam.mail = int.Parse(MAIL_APPEND_ADD_NUM_COURSE_500.value[0]);
        if (BAG_ITEM_STACK_ADD_COURSE_500 != null) itemTotalCourseParam.bagStack = int.Parse(BAG_ITEM_STACK_ADD_COURSE_500.value[0]);
        if (WAREHOUSE_ITEM_STACK_ADD_COURSE_500 != null) itemTotalCourseParam.warehouseStack = int.Parse(WAREHOUSE_ITEM_STACK_ADD_COURSE_500.value[0]);
        if (DROP_RATE_COURSE_700 != null) itemTotalCourseParam.drop = int.Parse(DROP_RATE_COURSE_700.value[0]);
        if (EXP_RATE_COURSE_700 != null) itemTotalCourseParam.exp = int.Parse(EXP_RATE_COURSE_700.value[0]);
        if (JOBEXP_RATE_COURSE_700 != null) itemTotalCourseParam.jobexp = int.Parse(JOBEXP_RATE_COURSE_700.value[0]);
        if (BAG_LIMIT_NUM_COURSE_700 != null) itemTotalCourseParam.bagCapacity = int.Parse(BAG_LIMIT_NUM_COURSE_700.value[0]);
        if (AUCTION_ADD_NUM_COURSE_700 != null) itemTotalCourseParam.auctionCapacity = int.Parse(AUCTION_ADD_NUM_COURSE_700.value[0]);
        if (TRADE_ADD_NUM_COURSE_700 != null) itemTotalCourseParam.trade = int.Parse(TRADE_ADD_NUM_COURSE_700.value[0]);
        if (MAIL_APPEND_ADD_NUM_COURSE_700 != null) itemTotalCourseParam.mail = int.Parse(MAIL_APPEND_ADD_NUM_COURSE_700.value[0]);
        if (BAG_ITEM_STACK_ADD_COURSE_700 != null) itemTotalCourseParam.bagStack = int.Parse(BAG_ITEM_STACK_ADD_COURSE_700.value[0]);
        if (WAREHOUSE_ITEM_STACK_ADD_COURSE_700 != null) itemTotalCourseParam.warehouseStack = int.Parse(WAREHOUSE_ITEM_STACK_ADD_COURSE_700.value[0]);
        if (DROP_RATE_COURSE_ALL != null) itemTotalCourseParam.drop = int.Parse(DROP_RATE_COURSE_ALL.value[0]);
        if (EXP_RATE_COURSE_ALL != null) itemTotalCourseParam.exp = int.Parse(EXP_RATE_COURSE_ALL.value[0]);
        if (JOBEXP_RATE_COURSE_ALL != null) itemTotalCourseParam.jobexp = int.Parse(JOBEXP_RATE_COURSE_ALL.value[0]);
        if (BAG_LIMIT_NUM_COURSE_ALL != null) itemTotalCourseParam.bagCapacity = int.Parse(BAG_LIMIT_NUM_COURSE_ALL.value[0]);
        if (AUCTION_ADD_NUM_COURSE_ALL != null) itemTotalCourseParam.auctionCapacity = int.Parse(AUCTION_ADD_NUM_COURSE_ALL.value[0]);
        if (TRADE_ADD_NUM_COURSE_ALL != null) itemTotalCourseParam.trade = int.Parse(TRADE_ADD_NUM_COURSE_ALL.value[0]);
        if (MAIL_APPEND_ADD_NUM_COURSE_ALL != null) itemTotalCourseParam.mail = int.Parse(MAIL_APPEND_ADD_NUM_COURSE_ALL.value[0]);
        if (BAG_ITEM_STACK_ADD_COURSE_ALL != null) itemTotalCourseParam.bagStack = int.Parse(BAG_ITEM_STACK_ADD_COURSE_ALL.value[0]);
        if (WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL != null) itemTotalCourseParam.warehouseStack = int.Parse(WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL.value[0]);
        // Only the number of added pages is kept: the second value minus the first. For example,
        // values 0 and 2 give 2.
        if (global_shortCutPageMax != null) {	//グローバルが0-2の場合は0-1だけ取得するように消す（追加数だけ計算）
			itemTotalCourseParam.shortCutMaxPage = int.Parse(global_shortCutPageMax.value[1]) - int.Parse(global_shortCutPageMax.value[0]);
		}


        // Callers only sum this into courseParam. It is not stored anywhere else.
        return itemTotalCourseParam;
    }
	// コース特典パラメータ
	public class totalCourseParam
	{
		/// <summary>
		/// Percentages for drop, exp and jobexp, and counts for the other fields, as noted where
		/// GetCourseParam reads them.
		/// </summary>
		public int drop;			// ドロップ率
		public int exp;				// 経験値
		public int jobexp;			// ジョブ経験値	
		public int bagCapacity;		// カバン最大収容数
		public int auctionCapacity;	// オークションへの出品
		public int trade;			// 取引所
		public int mail;			// 添付ファイル
		public int bagStack;		// カバン内スタック数
		public int warehouseStack;	// 倉庫内スタック数
		public int shortCutMaxPage;	// ショートカットページ

		/// <summary>
		/// A new instance starts with every field at zero.
		/// </summary>
		public totalCourseParam()
		{
			Reset();
		}

		/// <summary>
		/// Used by the + operator to build the field-wise sum.
		/// </summary>
		public totalCourseParam(int drop, int exp, int jobexp, int bagCapacity, int auctionCapacity, int trade, int mail, int bagStack, int warehouseStack, int shortCutMaxPage)
		{
			this.drop = drop;
			this.exp = exp;
			this.jobexp = jobexp;
			this.bagCapacity = bagCapacity;
			this.auctionCapacity = auctionCapacity;
			this.trade = trade;
			this.mail = mail;
			this.bagStack = bagStack;
			this.warehouseStack = warehouseStack;
			this.shortCutMaxPage = shortCutMaxPage;
		}

		/// <summary>
		/// Adds every field pairwise and returns a new instance, leaving both operands unchanged.
		/// </summary>
		public static totalCourseParam operator+ (totalCourseParam x, totalCourseParam y)
		{
			return new totalCourseParam(
				x.drop+y.drop, 
				x.exp+y.exp, 
				x.jobexp + y.jobexp, 
				x.bagCapacity + y.bagCapacity, 
				x.auctionCapacity + y.auctionCapacity,
			    x.trade + y.trade, 
				x.mail + y.mail, 
				x.bagStack + y.bagStack, 
				x.warehouseStack + y.warehouseStack, 
				x.shortCutMaxPage + y.shortCutMaxPage
				);
		}
		
		/// <summary>
		/// Zeroes all fields in place. GerBuffInfo calls this before the courses add their
		/// parameters again.
		/// </summary>
		public void Reset()
		{
			drop = 0;
			exp = 0;
			jobexp = 0;
			bagCapacity = 0;
			auctionCapacity = 0;
			trade = 0;
			mail = 0;
			bagStack = 0;
			warehouseStack = 0;
			shortCutMaxPage = 0;
		}
	}
}
