/*
 * Shows the pet album. On start it fetches the player's collected pets from the server into a
 * dictionary keyed by pet number, splits the full pet catalogue into pages of ten, and fills ten
 * reusable bars for the current page. Bars for uncollected pets become placeholders that cannot be
 * selected. Selecting a bar loads the 3D model, then asks the server for the pet's stat bonuses
 * and writes them above its description. The main UI is hidden from Awake until the menu closes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PetCollectionMenu : UiPanelControl {
	/// <summary>
	/// Number of bars per page, and also the number of bar objects that are created once and reused
	/// on every page.
	/// </summary>
	private const int PAGE_BAR_MAX = 10;

	[SerializeField]
	UILabel m_LeftTitleLabel;
	[SerializeField]
	UILabel m_RightTitleLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	private PetViewer m_PetViewer;
	[SerializeField]
	private ItemDescPanel m_PetDesc;
	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;
	[SerializeField]
	private GameObject m_helpBookButton;
	
	/// <summary>
	/// Stays null when the invite entry is missing or disabled, which hides the help button and
	/// turns its click into a no-op.
	/// </summary>
	private HelpBookElement helpBookElement;
	
	// データ
	List<PetCollectionBar> m_BarList;
	/// <summary>
	/// Collected pets keyed by pet_no; only whether a key is present is used, to choose between
	/// showing the pet and showing a placeholder.
	/// </summary>
	CompactDictionary<int, PetCollectionData> m_PetOpenCollectDic;
	List<PetCollectsElement> m_PetCollectsDataList;
	PetCollectionBar m_NowSelectBar;
	UIFocusableComponent m_FocusCom;
	/// <summary>
	/// True while a selection is loading its model and description; bar clicks are dropped until it
	/// clears.
	/// </summary>
	private bool m_IsClick;
	/// <summary>
	/// Bar chosen by a page change while a selection was loading; it is selected once loading ends.
	/// </summary>
	private PetCollectionBar m_PendingBar;

	// 初期化
	protected override void Awake() {
		base.Awake();
		m_BarList = new List<PetCollectionBar>();
		m_PetOpenCollectDic = new CompactDictionary<int, PetCollectionData>();
		m_PetCollectsDataList = GlobalResources.GLOBAL_RESOURCES.petCollectsData.AllData();
		m_IsClick = false;
		// Bar clicks from the scroll panel and page changes from the page control both end up
		// here, so a page change refills every bar and reselects.
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => {
			var item = bar.GetComponent<PetCollectionBar>();
			ClickBar(item);
		};
		m_BarPageCtrl.UpdateFunc = (int page) => {
			UpdateBar();
		};
		var wt = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PetCollection);
		if(wt != null) {
			if(wt.Value.isEnable == true) {
				helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(wt.Value.help_book_id);
			}
		}
		if(helpBookElement == null) {
			m_helpBookButton.SetActive(false);
		}
		// Attaches a UiComponentControl that points at this panel; the click is then handled in
		// OnChildClick by the object name.
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

		// Hidden here and shown again only in ClickClose.
		UIManager.MainUIVisible = false;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
	}
	
	public static PetCollectionMenu Create() {
		var obj = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/PetWindow/PetCollectionMenu");
		var menu = obj.GetComponent<PetCollectionMenu>();
		CommonApi.AddDeleteUIObject(obj);
		return menu;
	}

	private IEnumerator Start() {
		// テキスト設定
		SetText();

		// Bars are built only after Init has the collection data, so setup runs as a coroutine and
		// not in Awake.
		yield return Init();
	}

	// テキスト設定
	private void SetText() {
		m_LeftTitleLabel.text = StringTable.GetStringTable( StringTable.TableData.BOOK_LABEL_16 );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_0 );
	}

	private IEnumerator Init() {
		// リスト取得
		CommonApi.CreateConnectDialog();
		// The callback clears and refills the dictionary; a pet number that appears twice keeps
		// its last entry.
		yield return CommonApi.PetCollectionListingStart( ( data ) => {
			m_PetOpenCollectDic.Clear();
			foreach( PetCollectionData d in data ) {
				m_PetOpenCollectDic[ d.pet_no ] = d;
			}
		} );
		CommonApi.DeleteConnectDialog();

		// ページ数計算
		m_BarPageCtrl.CalcMaxPage( m_PetCollectsDataList.Count, PAGE_BAR_MAX );

		// バーの作成
		CreateBar();

		// リスト生成
		UpdateBar();

		// フォーカス設定
		SetFocus();

		yield break;
	}

	/// 表示バー作成
	private void CreateBar() {
		m_ScrollBarPanel.CreateAndSetBar<PetCollectionBar>( ( bar, idx ) => {
		}, ( List<PetCollectionBar> list ) => {
			m_BarList = list;
		}, PAGE_BAR_MAX, PetCollectionBar.BAR_RES_PATH );
	}

	//バー更新
	private void UpdateBar() {
		// Bars map to catalogue entries starting at page index times ten. On page index 2 with 25
		// entries, bars 0 to 4 show entries 20 to 24 and bars 5 to 9 are hidden.
		int idx = m_BarPageCtrl.NowPageAsIdx * PAGE_BAR_MAX;
		foreach( PetCollectionBar it_bar in m_BarList ) {
			if( idx < m_PetCollectsDataList.Count ) {
				it_bar.ChangeColor( false );
				it_bar.ChangeNormal();
				it_bar.gameObject.SetActive( true );
				PetCollectsElement petEle; {
					petEle = m_PetCollectsDataList[idx];
				}
				PetsElement p_ele = GlobalResources.GLOBAL_RESOURCES.petsData.find( petEle.pet_no );
				// A bar shows the pet only when the catalogue entry resolves in pets data and the
				// pet is in the collected dictionary; otherwise it becomes a non-selectable
				// placeholder.
				if( petEle != null && p_ele != null && IsPetOpen( p_ele.pet_no ) == true ) {
					it_bar.Element = p_ele;
				}
				else {
					it_bar.Element = null;
					it_bar.ChangeNoneBar();
				}
			}
			else {
				it_bar.gameObject.SetActive( false );
				it_bar.Element = null;
			}
			idx++;
		}

		// 一番最初に表示される図鑑の作成
		foreach( PetCollectionBar it_bar in m_BarList ) {
			if( it_bar.gameObject.activeSelf == true && it_bar.Element != null ) {
				if( m_NowSelectBar == null ) { m_NowSelectBar = it_bar; }
				if( m_IsClick == true ) { m_PendingBar = it_bar; }
				else { ClickBar( it_bar ); }
				break;
			}
		}
		m_ScrollBarPanel.ScrollReset();
	}

	private bool IsPetOpen( int petNo ) {
		PetCollectionData collData = new PetCollectionData();
		return m_PetOpenCollectDic.TryGetValue( petNo, out collData );
	}

	private void ClickBar( PetCollectionBar bar ) {
		if( bar.Element == null || m_IsClick == true ) { return; }
		StartCoroutine( ClickTask( bar ) );
	}
	private IEnumerator ClickTask( PetCollectionBar bar ) {
		m_IsClick = true;
		// Unhighlights the previous selection before switching; this relies on m_NowSelectBar
		// already being set by UpdateBar.
		m_NowSelectBar.ChangeColor( false );
		m_NowSelectBar = bar;
		m_NowSelectBar.ChangeColor( true );

		if( m_NowSelectBar.Element != null ) {
			//ペットの初期化
			yield return m_PetViewer.InitTask( m_NowSelectBar.Element );

			//図鑑説明のセットする
			yield return SetDesc( m_NowSelectBar.Element );
		}
		m_IsClick = false;
		if( m_PendingBar != null ) {
			var next = m_PendingBar;
			m_PendingBar = null;
			ClickBar( next );
		}
	}

	private IEnumerator SetDesc( PetsElement petEle ) {
		string spEffect = string.Empty;
		// Each nonzero bonus adds one line with the localized stat name, a colon and the value, in
		// the order HP, SP, then the five stats. For example, add_hp 50 and add_str 0 yields a
		// single HP line.
		yield return CommonApi.PetGetStatusEffectStart( ( info ) => {
			if( info != null ) {
				//HP上昇値
				if( info.Value.add_hp != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1300 ) + ":{0}\n", info.Value.add_hp );
				}
				//SP上昇値
				if( info.Value.add_sp != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1301 ) + ":{0}\n", info.Value.add_sp );
				}
				//力上昇値
				if( info.Value.add_str != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1275 ) + ":{0}\n", info.Value.add_str );
				}
				//体上昇値
				if( info.Value.add_vit != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1277 ) + ":{0}\n", info.Value.add_vit );
				}
				//知力上昇値
				if( info.Value.add_int != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1276 ) + ":{0}\n", info.Value.add_int );
				}
				//魔力上昇値
				if( info.Value.add_men != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1278 ) + ":{0}\n", info.Value.add_men );
				}
				//速さ上昇値
				if( info.Value.add_dex != 0 ) {
					spEffect += string.Format( StringTable.GetStringTable( StringTable.TableData.PET_1279 ) + ":{0}\n", info.Value.add_dex );
				}
			}
		}, petEle.pet_no, 1 );
		// A blank line separates the bonus list from the catalogue description, and the panel text
		// is replaced, not appended to.
		spEffect += "\n";
		spEffect += petEle.pet_desc;
		m_PetDesc.DescText = spEffect;
	}

	// ウィンドウタップ時のイベント
	public override void OnChildClick( GameObject component ) {
		switch( component.name ) {
		case "CloseButton":
			ClickClose();
			break;
		// ヘルプボタン
		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}

	// Androidの戻るボタン時のイベント
	public override void OnBackKey() {
		// Ignored while a connecting dialog is shown, so the menu does not close during a server
		// request.
		if(ConnectingDialogBase.IsExist == false) {
			ClickClose();
		}
	}

	private void OnClickHelpBook() {
		if(helpBookElement == null) {
			return;
		}

		// While the help page is open the menu is hidden, not destroyed, and its close callback
		// reactivates it.
		gameObject.SetActive( false );
		var exec = HelpContentExec.Create((unused) => {
			gameObject.SetActive(true);
			if( m_IsClick == true ) {
				m_IsClick = false;
				var next = m_PendingBar != null ? m_PendingBar : m_NowSelectBar;
				m_PendingBar = null;
				ClickBar( next );
			}
		}, helpBookElement);
	}

	// 閉じる選択
	private void ClickClose() {
		// Releases the 3D model, destroys the menu and restores the main UI that Awake hid.
		m_PetViewer.DestroyModel();
		Destroy( gameObject );
		UIManager.MainUIVisible = true;
	}

	// フォーカス設定
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZON, this.gameObject );
		// Cancel moves focus to the close button instead of closing.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject( m_CloseButtonLabel.transform.parent.gameObject, false );
		};
	}

	/// <summary>
	/// Focus order is the ten bars, then the page controls, the close button, and finally the
	/// description panel's items.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		foreach( PetCollectionBar it_bar in m_BarList ) {
			list.Add( it_bar.gameObject );
		}
		list.AddRange( m_BarPageCtrl.GetFocusObjList() );
		list.Add( m_CloseButtonLabel.transform.parent.gameObject );
		list.AddRange( m_PetDesc.GetFocusObjList() );
		return list;
	}
}
