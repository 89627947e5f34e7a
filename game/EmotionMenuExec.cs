/*
 * Shows the emotes the player may use, ten per page, and registers the selected one as a normal or
 * emotion shortcut. Awake builds a fixed pool of bars and the pad focus graph before any data
 * exists. The Start coroutine waits for the static release-check flag set by
 * EmotionReleaseCheckTask, fetches cleared quests, filters the emotion table and fills page 1.
 * Page changes, clicks and pad focus all go through UpdateBar, ClickBar and DetailUpdate. Those
 * methods share m_SelectBar and m_SelectElement, which the shortcut buttons read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GUIの表示処理
/// </summary>
public class EmotionMenuExec : UiPanelControl
{
	/** UI部品 **/
	/*********/
	//左上（アイテム名）
	[SerializeField]
	private UILabel m_LeftTitleLabel;
	//右上（その他）
	[SerializeField]
	private UILabel m_RightTitleLabel;
	//閉じるボタン
	[SerializeField]
	private UILabel m_CloseButtonLabel;
	//ショートカット登録ボタン
	[SerializeField]
	private UILabel m_ShortcutButtonLabel;
	//エモーションショートカット登録ボタン
	[SerializeField]
	private UILabel m_EmoShortCutButtonLabel;

	//スクロールバーパネル
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	//バーのページ遷移パネル
	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	//選択中のエモーションの名前
	[SerializeField]
	private UILabel m_EmotionNameLabel;
	//選択中のエモーションの画像
	[SerializeField]
	private UISprite m_EmotionTexture;
	//説明文パネル
	[SerializeField]
	private ItemDescPanel m_DescPanel;

	//ヘルプ表示ボタン
	[SerializeField]
	private GameObject m_helpBookButton;

	/** プライベート変数 **/
	/*****************/
	//エモーションのエレメント配列
	private EmotionElement[] m_EmotionEleArray;
	//エモーションバークラスのリスト
	private List<EmotionBar> m_BarList;
	//エモーションバーのプレハブ
	private GameObject m_BarPrefab;
	//選択中のバー
	private EmotionBar m_SelectBar;
	//選択中の要素
	private EmotionElement m_SelectElement;
	//クリアしているクエスト番号リスト
	private HashSet<int> m_QuestClearNoList;

	/// <summary>
	/// Pad/keyboard focus controller. It is created in SetFocus at the end of Awake, so every use
	/// checks it for null.
	/// </summary>
	private UIFocusableComponent m_FocusCom;

	private System.Action<GameConstants.WindowResult> m_Result;
	// ヘルプ
	private HelpBookElement helpBookElement;
	/// <summary>
	/// Focus objects of the page control, filled by GetFocusObjList. SetFocus reads indexes 0 to 2
	/// and UpdateBar reads the same three, so the page control must supply at least three.
	/// </summary>
	private List<GameObject> bar_pagectrl_list = null;
	/// <summary>
	/// Number of pooled bars and also the page size, so page n shows elements (n-1)*10 to
	/// (n-1)*10+9.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;
	/// <summary>
	/// Static, so it outlives any one window. Start waits until it is true, and only
	/// EmotionReleaseCheckTask sets it.
	/// </summary>
	private static bool isCheckdEmotionRelease { get; set; }

	public static EmotionMenuExec Create(System.Action<GameConstants.WindowResult> result)
	{
		// The prefab's Awake runs inside this call, while m_Result is still null. m_Result is only
		// read later from OnChildClick or OnBackKey.
		EmotionMenuExec window = CreateUi("UI Root (2D)", "ui/EmotionWindow/EmotionMenuWindow").GetComponent<EmotionMenuExec>();
		window.m_Result = result;

		return window;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		// Reacts only to axis-driven focus moves. Moving through bars with the pad selects them
		// and updates the details, but leaves focus on the bar, unlike a click.
		if (m_FocusCom != null && m_FocusCom.CurAxis)
		{
			foreach (EmotionBar bar in m_BarList)
			{
				if (m_FocusCom.selectedObject == bar.gameObject)
				{
					if (m_SelectBar != null)
					{
						m_SelectBar.ChangeColor(false);
					}
					bar.ChangeColor(true);
					m_SelectBar = bar;
					DetailUpdate(bar.Element);
					break;
				}
			}
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	protected override void Awake()
	{
		// Hides the main HUD while the window is open. Both exit paths, the close button and the
		// back key, set it back to true.
		UIManager.MainUIVisible = false;

		base.Awake();

		m_BarList = new List<EmotionBar>();

		m_BarPrefab = Resources.Load("ui/EmotionWindow/EmotionBar") as GameObject;

		m_QuestClearNoList = new HashSet<int>();

		// テキストの初期化
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_TITLE);
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_INFO);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_BACK);
		m_ShortcutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_SHORT);
		m_EmoShortCutButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.EMOTION_EMO_SHORT);

		// Bars must exist before SetFocus below, which indexes the first and last bar.
		CreateBar();

		// Any page change refills the pooled bars from the new offset and scrolls back to the top.
		m_BarPageCtrl.UpdateFunc = delegate (int page)
		{
			UpdateBar(true);
		};

		m_ScrollBarPanel.BarClickFunc = delegate (GameObject bar)
		{
			ClickBar(bar, true);
		};

		// ヘルプ
		System.Nullable<ContentInviteElement> cie = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.TURORIAL);
		// The help button stays visible only when the invite entry exists, is enabled and its
		// help-book id resolves. Otherwise it is hidden and OnClickHelpBook returns early.
		if (cie != null) {
			if (cie.Value.isEnable) {
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(cie.Value.help_book_id);
			}
		}
		if (this.helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}

		this.SetFocus();
	}

	private IEnumerator Start()
	{
		// The connect dialog covers the whole load and is removed only at the end of this
		// coroutine.
		CreateConnectDialog();
		// エモーションリリースチェック完了まで待機
		if (isCheckdEmotionRelease == false)
		{
			yield return new WaitUntil(() => isCheckdEmotionRelease == true);
		}

		//クエストクリアリストの取得
		yield return CommonApi.QuestClearListStart((QuestClearListResponse result) => {
			// On a failed request the set stays empty. Only emotes with clear_quest 0 and the
			// avatar emote then pass the filter below.
			if (result.result == ServerApiResult.OK)
			{
				foreach (QuestClearInfo clear in result.infoS)
				{
					m_QuestClearNoList.Add(clear.quest_id);
				}
			}
		});

		EmotionElement[] eles = GlobalResources.GLOBAL_RESOURCES.emotionData.elements;
		List<EmotionElement> list = new List<EmotionElement>();
		ConstElement avatar = GlobalResources.GLOBAL_RESOURCES.constData.Find("AvatarSetIconNumber");
		// -1 when the constant is absent, so the avatar check below matches nothing unless an
		// emotion number is -1.
		int avatarChangeEmoNo = avatar != null ? int.Parse(avatar.value[0]) : -1;
		// エモーションリストアップ
		foreach (var emotion in eles)
		{
			// デバッグエモーション一覧以外の処理
			if (GlobalResources.GLOBAL_RESOURCES.emotionData.IsDebugEmotionMode == false)
			{
				// アバター専用エモーションの場合は表示する
				if (avatarChangeEmoNo == emotion.emotion_no)
				{
					// The avatar emote is listed even if unreleased or its quest is uncleared.
					list.Add(emotion);
					continue;
				}

				// 登録されていない場合
				if (emotion.release == false)
				{
					continue;
				}

				//このエモーションを取れるクエストをクリアしているか
				if (emotion.clear_quest == 0 || m_QuestClearNoList.Contains(emotion.clear_quest))
				{
					// clear_quest 0 means no quest is required. For example, clear_quest 12 is
					// listed only if quest 12 is in the cleared set.
					list.Add(emotion);
				}
			}
			else
			{
				// In debug mode every emotion is listed unfiltered.
				list.Add(emotion);
			}
			
		}

		m_EmotionEleArray = list.ToArray();

		//ページ制御の最大ページ数の計算
		m_BarPageCtrl.CalcMaxPage(m_EmotionEleArray.Length, MAX_BAR_COUNT);

		//ページ制御の先頭ページの再設定
		m_BarPageCtrl.NowPage = 1;

		//バーの作成・更新
		UpdateBar(true);

		// Selects only when at least one emote passed the filter, so the first bar holds an
		// element.
		if (m_BarList.Count > 0 && m_EmotionEleArray.Length > 0)
		{
			// Selects the first bar without moving focus to the shortcut button. Focus is set on
			// the bar itself on the next line.
			ClickBar(m_BarList[0].gameObject, false);
			m_FocusCom.SelectObject(m_BarList[0].gameObject, false);
		}
		DeleteConnectDialog();
	}

	//バーの作成
	private void CreateBar()
	{
		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			// The bars are created once and reused for every page. UpdateBar only rebinds their
			// data and toggles them active.
			EmotionBar bar = CommonApiBase.CreatePreUI(m_BarPrefab, m_ScrollBarPanel.BarRoot.transform).GetComponent<EmotionBar>();
			UIDragPanelContents dragContents = bar.gameObject.GetComponent<UIDragPanelContents>();
			// Lets dragging on a bar scroll the shared panel.
			dragContents.draggablePanel = m_ScrollBarPanel.draggablePanel;
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		// Lays out the bars while they are still inactive.
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	//バーの更新
	private void UpdateBar(bool isScrollReset)
	{
		// Read on every refresh, so shortcut marks update after the registration window returns.
		Shortcut short_cut = ShortCutManager.m_inst.myCharaShortcut;

		//バーページ操作テーブルから、バーの作成・更新を行う
		int offset = (m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT;
		// Ends as the index of the last bar that holds an element. For example, with 23 emotes on
		// page 3 the offset is 20, bars 0 to 2 are filled, bars 3 to 9 are hidden, and active_bar
		// is 2. It stays -1 when the page is empty.
		int active_bar = -1;

		for (int i = 0; i < MAX_BAR_COUNT; ++i)
		{
			int ele_offset = offset + i;

			//アイテム配列数の範囲内
			if (ele_offset < m_EmotionEleArray.Length)
			{
				m_BarList[i].gameObject.SetActive(true);

				m_BarList[i].Element = m_EmotionEleArray[ele_offset];

				m_BarList[i].IsShortcutRegist = short_cut.IsShortCut(m_EmotionEleArray[ele_offset]);

				// The highlight is matched by emotion_no rather than by bar, because bars are
				// reused. The selected emote is highlighted only on the page that holds it.
				if (m_SelectElement != null && m_SelectElement.emotion_no == m_EmotionEleArray[ele_offset].emotion_no)
				{
					m_BarList[i].ChangeColor(true);
				}
				else
				{
					m_BarList[i].ChangeColor(false);
				}

				active_bar = i;

			}

			//アイテム配列数の範囲外
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}

		//スクロールのリセット
		if (isScrollReset)
		{
			m_ScrollBarPanel.ScrollReset();
		}

		// FocusComponentの更新
		if (m_FocusCom != null && 0 <= active_bar && this.bar_pagectrl_list != null) {
			GameObject activeBarObject = this.m_BarList[active_bar].gameObject;
			this.m_FocusCom.UpdateItemLinkElem(this.bar_pagectrl_list[0].gameObject, UIFocusableComponent.PadInputDir.DOWN, activeBarObject);
			this.m_FocusCom.UpdateItemLinkElem(this.bar_pagectrl_list[1].gameObject, UIFocusableComponent.PadInputDir.DOWN, activeBarObject);
			this.m_FocusCom.UpdateItemLinkElem(this.bar_pagectrl_list[2].gameObject, UIFocusableComponent.PadInputDir.DOWN, activeBarObject);
		}
	}

	//バーをクリックした時の処理
	private void ClickBar(GameObject barObject, bool isButtonFocus)
	{
		EmotionBar bar = barObject.GetComponent<EmotionBar>();

		//選択中のバーがnullでないならば
		if (m_SelectBar != null)
		{
			//選択中のバーの透明度を更新する
			m_SelectBar.ChangeColor(false);
		}

		//クリックされたバーの透明度を更新する
		bar.ChangeColor(true);

		//クリックされたバーを、選択中のバーに設定する
		m_SelectBar = bar;

		//詳細の表示
		DetailUpdate(bar.Element);

		// A real click moves focus on to the shortcut button. Programmatic selection passes false
		// and keeps focus where it is.
		if (isButtonFocus && m_FocusCom != null)
		{
			m_FocusCom.SelectObject(m_ShortcutButtonLabel.transform.parent.gameObject, false);
		}
	}

	/// <summary>
	/// 詳細更新
	/// </summary>
	/// <param name="ele">表示するエモーションのエレメント</param>
	public void DetailUpdate(EmotionElement ele)
	{
		// This becomes the element that the shortcut buttons register and that UpdateBar
		// highlights.
		m_SelectElement = ele;
		//エモーションのパネル名の更新
		m_EmotionNameLabel.text = ele.emotion_name;
		//エモーションの更新
		m_EmotionTexture.atlas = AtlasResources.inst.emotion_atlas1;
		m_EmotionTexture.spriteName = ele.iconPath;

		//説明文の更新
		m_DescPanel.DescText = ele.emotion_Description;
	}

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			//ショートカット登録ボタン
			case "ShortcutButton":
				// The callback reopens this window and refreshes the bars without resetting the
				// scroll, so the new shortcut mark shows on the current page. It needs a selected
				// element, which Start provides by selecting the first bar.
				ShortCutRegistExec.Create<EmotionElement>(delegate (bool res)
				{
					// 通常ショートカット
					gameObject.SetActive(true);
					UpdateBar(false);
				}
				, m_SelectElement, ShortcutKind.Emotion, ShortcutMode.Normal);
				// Runs right after Create returns. This window stays hidden until the registration
				// window calls back.
				gameObject.SetActive(false);
				break;
			//エモーションショートカット登録ボタン
			case "EmoShortCutButton":
				ShortCutRegistExec.Create<EmotionElement>(delegate (bool res)
				{
					// エモーションショートカット
					gameObject.SetActive(true);
					UpdateBar(false);
				}
				, m_SelectElement, ShortcutKind.Emotion, ShortcutMode.Emotion);
				gameObject.SetActive(false);
				break;
			case "CloseButton":
				// Same teardown as OnBackKey: restore the HUD, report OK to the caller, destroy
				// the window.
				UIManager.MainUIVisible = true;
				m_Result(GameConstants.WindowResult.OK);
				Destroy(gameObject);
				break;
			case "HelpBookButton":
				OnClickHelpBook();
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// ヘルプ表示をクリックしたときのハンドラ
	/// </summary>
	private void OnClickHelpBook() {
		// Guards the case where Awake hid the button because no help element resolved.
		if (helpBookElement == null) return;

		gameObject.SetActive(false);
		HelpContentExec.Create((bool res) => {
			gameObject.SetActive(true);
		}, helpBookElement);

	}

	public override void OnBackKey()
	{
		// The back key is ignored while an overlay panel is open.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		UIManager.MainUIVisible = true;
		m_Result(GameConstants.WindowResult.OK);
		Destroy(gameObject);
	}
    #region focus
    /// <summary>
    /// Builds the focus controller in TAB mode over all bars, page controls, description panel and
    /// buttons. The close button serves as the cancel target. Explicit links are then added between
    /// the close button, the shortcut buttons, the first and last bars and the page controls.
    /// </summary>
    void SetFocus() {
		// _focusList は m_BarList, BarPage
		List<GameObject> _focusList = this.GetFocusObjList();
		this.m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
										_focusList.ToArray(),
										UIFocusableComponent.OperationMode.TAB,
										this.gameObject);
		this.m_FocusCom.disableDefaultLRMove = true;
		this.m_FocusCom.SetCancelButtonChange(
						this.m_CloseButtonLabel.transform.parent.gameObject);
		this.m_FocusCom.defaultMoveIgnoreCond
			= (_selobj) => {
				// The bars come first in _focusList, so any index at or past the bar count is a
				// non-bar object. Non-bar objects do not take default moves and only follow the
				// explicit links. Objects missing from the list give -1 and are not blocked.
				return this.m_BarList.Count <= _focusList.IndexOf(_selobj);
			};
		// Link
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.m_CloseButtonLabel.transform.parent.gameObject,
			this.bar_pagectrl_list[0].gameObject,
			this.m_BarList[0].gameObject,
			this.m_ShortcutButtonLabel.transform.parent.gameObject,
			this.m_EmoShortCutButtonLabel.transform.parent.gameObject));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.m_ShortcutButtonLabel.transform.parent.gameObject,
			null, null,
			this.m_EmoShortCutButtonLabel.transform.parent.gameObject,
			this.m_CloseButtonLabel.transform.parent.gameObject));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.m_EmoShortCutButtonLabel.transform.parent.gameObject,
			null, null,
			this.m_CloseButtonLabel.transform.parent.gameObject,
			this.m_ShortcutButtonLabel.transform.parent.gameObject));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.m_BarList[0].gameObject,
			this.m_CloseButtonLabel.transform.parent.gameObject,
			null, null, null));
        // Links use the last bar of the pool. UpdateBar later retargets the page controls to the
        // last bar actually shown.
        GameObject bar_last_obj = this.m_BarList[m_BarList.Count - 1].gameObject;
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			bar_last_obj,
			null,
			this.bar_pagectrl_list[0].gameObject, null, null));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.bar_pagectrl_list[0].gameObject,
			bar_last_obj,
			this.m_CloseButtonLabel.transform.parent.gameObject,
			this.bar_pagectrl_list[1].gameObject, null));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.bar_pagectrl_list[1].gameObject,
			bar_last_obj,
			this.m_CloseButtonLabel.transform.parent.gameObject,
			this.bar_pagectrl_list[2].gameObject, this.bar_pagectrl_list[0].gameObject));
		this.m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(
			this.bar_pagectrl_list[2].gameObject,
			bar_last_obj,
			this.m_CloseButtonLabel.transform.parent.gameObject,
			this.m_ShortcutButtonLabel.transform.parent.gameObject,
			this.bar_pagectrl_list[1].gameObject));
	}

	/// <summary>
	/// Order matters: bars first, then page controls, description panel and the three buttons. The
	/// ignore condition in SetFocus relies on the bars coming first.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> focusObjList = new List<GameObject>();
		foreach (EmotionBar bar in this.m_BarList) {
			focusObjList.Add(bar.gameObject);
		}
		this.bar_pagectrl_list = this.m_BarPageCtrl.GetFocusObjList();
		focusObjList.AddRange(this.bar_pagectrl_list);
		focusObjList.AddRange(this.m_DescPanel.GetFocusObjList());
		focusObjList.Add(this.m_CloseButtonLabel.transform.parent.gameObject);
		focusObjList.Add(this.m_ShortcutButtonLabel.transform.parent.gameObject);
		focusObjList.Add(this.m_EmoShortCutButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
	#endregion

	/// <summary>
	/// エモーションのリストを取得するかチェック
	/// </summary>
	/// <returns></returns>
	public static IEnumerator EmotionReleaseCheckTask()
	{
		// The release check runs only when this constant exists and equals 1. Otherwise the flag
		// is set at once and Start proceeds.
		ConstElement constEle = GlobalResources.GLOBAL_RESOURCES.constData.Find("IsUsedAccountEmotionList");
		// 取得しない場合は抜ける
		if (constEle == null || int.Parse(constEle.value[0]) != 1)
		{
			isCheckdEmotionRelease = true;
			yield break;
		}
		// Cleared while the request runs, so a window opening now waits in Start.
		isCheckdEmotionRelease = false;
		// エモーションリリース状態を取得
		yield return CommonApi.AccountEmotionListRequestPacket((int[] emotionId) =>
		{
			// Marks the release state of the emotion table from the returned ids. That state
			// drives the release filter in Start.
			GlobalResources.GLOBAL_RESOURCES.emotionData.IsReleaseCheck(emotionId);
		});
		// Set after the request has been waited on, whether or not the callback ran.
		isCheckdEmotionRelease = true;
	}
}
