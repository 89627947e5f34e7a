/*
 * Runs a character restyling screen: it loads cleared quests, gold and bag plus garage items,
 * builds one option list per SalonCategory, and shows a page of selectable bars with a live avatar
 * preview and a per-category price list. Each bar click stores the choice in the current
 * HairSalonCategory, then SetRightInfo recomputes cost and button states and UpdateAvatar rebuilds
 * the preview. OK or the makeup stone route sends all four chosen IDs to the server, then applies
 * them to the player avatar. The flags m_isProcessing, avatarUpdating, isBackKey and isCanceled
 * are shared by the coroutines to block input while dialogs or server calls are pending.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;

/// <summary>
/// 理容画面
/// </summary>
public class HairSalonMenu : UiPanelControl
{
	/// <summary>
	/// The numeric order of these values is relied on everywhere: it indexes
	/// m_SalonCategoryDataArray, the price bars and the category bars, and ChangeHairTask reads
	/// indexes 0 to 3 as hair type, hair colour, face type and skin colour.
	/// </summary>
	public enum SalonCategory
	{	
		HairType = 0, //!< 髪型
		HairColor, //!< 髪色
		FaceType, //!< 顔タイプ
		SkinColor, //!< 肌色

		/// <summary>
		/// Count of real categories, used only to size arrays and loops; GetSalonCategoryName
		/// returns an empty string for it.
		/// </summary>
		ENUM_COUNT
	}

	/// <summary>
	/// Bars shown per page; the page index is multiplied by this to get the first element index
	/// shown.
	/// </summary>
	public const int MAX_BAR_NUM = 10;
	private static readonly Color32 SELECT_COLOR = new Color32 ( 0x54, 0xff, 0x00, 0x80 );

	/// <summary>
	/// Gold from the last character status reply, compared against GetSumMoney by IsMoney.
	/// </summary>
	private int haveMoney; //!< 所持金

	[SerializeField]
	private UILabel m_MsgLabel;
	[SerializeField]
	private UILabel m_HeadOnOffLabel;
	[SerializeField]
	private ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	private UILabel m_CancelLabel;
	[SerializeField]
	private BarPageControl m_BarPageCtrl;
	[SerializeField]
	private UISprite m_HeadOnOffSprite;

	[SerializeField]
	private GameObject m_helpBookButton;   //!< ヘルプ本ボタン

	/// <summary>
	/// Filled by CreateBar through the ScrollBarPanel callback; empty until Start runs CreateBar.
	/// </summary>
	private List<HairSalonBar> m_HairSalonBarList; //!< バーリスト
	/// <summary>
	/// When true, UpdateAvatar keeps the player's head item on the preview; when false it sets the
	/// head ids to 0.
	/// </summary>
	private bool m_IsHead; //!< 頭
	/// <summary>
	/// The highlighted bar on the current page, or null when the selected element is on another
	/// page.
	/// </summary>
	private HairSalonBar m_NowSelectBar;//!< 今選択されているバー
	
	/// <summary>
	/// Filled once in Start and handed to every category when its element list is built.
	/// </summary>
	private HashSet<int> m_QuestClearNoList;  //!< クエストクリア番号一覧

	// 理容カテゴリ
	private readonly string EVENT_METHOD_NAME = "CategorySort";
	private readonly string CATEGORY_BAR_RESOURCE = "ui/ItemBag/CategoryBar";
	/// <summary>
	/// The category whose elements the bar list currently shows.
	/// </summary>
	private SalonCategory m_SelectSalonCategory;
	[SerializeField]
	private UILabel m_SalonCategoryButtonLabel;
	[SerializeField]
	private UIGrid m_SalonCategoryGrid;
	[SerializeField]
	private TweenScale m_SalonCategoryTweenScale;
	[SerializeField]
	private BoxCollider m_SalonCategoryCollider;
	private CategoryBar[] m_SalonCategoryBarArray;

	// 左下
	[SerializeField]
	private UILabel m_ResetButtonLabel;
	[SerializeField]
	private UILabel m_HaveMoneyLabel;
	[SerializeField]
	private UILabel m_HaveMoneyValLabel;
	[SerializeField]
	private UILabel m_SumMoneyLabel;
	[SerializeField]
	private UILabel m_SumMoneyValLabel;
	[SerializeField]
	private UILabel m_OKButtonLabel;
	[SerializeField]
	private UISprite m_OKButtonSprite;
	[SerializeField]
	private ScrollBarPanel m_PriceScrollBarPanel;

	[SerializeField]
	private UISprite m_StoneBuyButtonSprite;
	[SerializeField]
	private UILabel m_StoneBuyButtonLabel;

	private List<HairSalonPriceBar> m_HairSalonPriceBarList;  //!< 価格バーリスト

	/// <summary>
	/// One entry per SalonCategory, indexed by its numeric value; each holds its element list,
	/// current selection and remembered page and bar.
	/// </summary>
	private HairSalonCategory[] m_SalonCategoryDataArray;  //!< 各カテゴリデータ

	[SerializeField]
	private GameObject m_zoomInButtonObj;
	[SerializeField]
	private TweenScale m_zoomInTween;
	[SerializeField]
	private GameObject m_zoomOutButtonObj;
	[SerializeField]
	private TweenScale m_zoomOutTween;

	/// <summary>
	/// Bag and garage entries together, so an item number can appear more than once; IsHaveItem
	/// sums across all of them.
	/// </summary>
	private List<InventoryListResponsePacket.Bag> m_ItemList;

	/// <summary>
	/// Preview avatar cloned from the player's avatar in Start; UpdateAvatar edits it and rebuilds
	/// the preview model from it.
	/// </summary>
	private AvatarDisplay m_AvaDisp;

	/// <summary>
	/// True while the makeup stone flow is open, so a click on the full-screen category collider
	/// does not open the category list.
	/// </summary>
	private bool m_BuyStoneNow = false;

	/// <summary>
	/// Gates OnBackKey; cleared during loading, dialogs, server calls and avatar rebuilds.
	/// </summary>
	bool isBackKey = false;

	private HelpBookElement m_helpBookElement;  //!< ヘルプ本データ
	
	private UIFocusableComponent m_FocusCom;
	private UIFocusableComponent m_CatFocus;

	/// <summary>
	/// Starts true so clicks are ignored until the first ClickReset in Start finishes and clears
	/// it.
	/// </summary>
	private bool m_isProcessing = true;

	/// <summary>
	/// Set for the length of ClickCancel so a second cancel request does not start another
	/// coroutine.
	/// </summary>
	private bool isCanceled { get; set; }

	/// <summary>
	/// Create this instance.
	/// </summary>
	public static HairSalonMenu Create()
	{
		// Instantiates the prefab under the UI root and places it at the root's origin.
		HairSalonMenu ret = CommonApi.CreateUi(GameConstants.UI_ROOT_PATH, "ui/HairSalonMenu/HairSalonMenu").GetComponent<HairSalonMenu>();
		ret.gameObject.transform.localPosition = Vector3.zero;
		return ret;
	}

	/// Awake
	protected override void Awake() 
	{
		// Sets up lists, click routing, button states and focus; server data is loaded later in
		// Start.
		base.Awake ();
		isBackKey = true;

		m_ItemList = new List<InventoryListResponsePacket.Bag> ();

		m_QuestClearNoList = new HashSet<int> ();

		m_HairSalonBarList = new List<HairSalonBar>();
		m_HairSalonPriceBarList = new List<HairSalonPriceBar> ();
		m_IsHead = false;

		m_SelectSalonCategory = SalonCategory.HairType;

		m_NowSelectBar = null;
		m_isProcessing = true;
	
		m_SalonCategoryBarArray = new CategoryBar[ (int)SalonCategory.ENUM_COUNT ];

		// Each button object gets a UiComponentControl pointing at this panel; OnChildClick then
		// dispatches on the object's name, so these names must match the switch cases.
		m_HeadOnOffLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CancelLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ResetButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SalonCategoryButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_SalonCategoryCollider.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_StoneBuyButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_zoomInButtonObj.AddComponent<UiComponentControl>().panelControll = this;
		m_zoomOutButtonObj.AddComponent<UiComponentControl>().panelControll = this;

		// Starts in the zoomed-out button state, the same pair of plays StartZoomOut uses.
		m_zoomInTween.Play( false );
		m_zoomOutTween.Play( true );

		// OK and stone buttons stay disabled until SetRightInfo finds a change.
		m_OKButtonSprite.transform.parent.GetComponent<Collider> ().enabled = false;
		m_StoneBuyButtonSprite.transform.parent.GetComponent<Collider> ().enabled = false;

		if (AvabelSetting.Instance.GetDataOnPlatform ().IgnoreACShop) {
			m_StoneBuyButtonSprite.transform.parent.gameObject.SetActive (false);
		}

		SetText ();

		//*** Barページ管理クラスの生成 ***//
		m_BarPageCtrl.MaxPage = 1;
		m_BarPageCtrl.NowPage = 1;
		// Runs on a page change: refills the bars, then re-highlights the bar holding the
		// category's selected element; if that element is on another page, m_NowSelectBar stays
		// null. The lambda reads m_SalonCategoryDataArray, which is created below, so it must not
		// run before Awake ends.
		m_BarPageCtrl.UpdateFunc = ( nowPage ) => {
			UpdateBar();
			m_NowSelectBar = null;
			foreach( HairSalonBar bar in m_HairSalonBarList )
			{
				if( bar.SalonElement == m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].SelectElement )
				{
					bar.ChangeColor( true );
					m_NowSelectBar = bar;
					break;
				}
			}
		};

		m_SalonCategoryDataArray = new HairSalonCategory[ (int)SalonCategory.ENUM_COUNT ];
		for( int n = 0; n < m_SalonCategoryDataArray.Length; n++ )
		{
			m_SalonCategoryDataArray[ n ] = new HairSalonCategory( (SalonCategory)n );
		}

		SetHelpBookElement();
		// At this point the bar lists are empty and the category bars are null, so the focus
		// groups are built with only the fixed buttons; later SetParts calls add the bars.
		SetFocus();
	}

	/// テキストの設定
	void SetText()
	{
		m_MsgLabel.text						= StringTable.GetStringTable( 3635 );
		m_HeadOnOffLabel.text				= StringTable.GetStringTable( 3636 );

		m_HaveMoneyLabel.text				= StringTable.GetStringTable( 3642 );
		m_SumMoneyLabel.text				= StringTable.GetStringTable( 3655 );

		m_CancelLabel.text					= StringTable.GetStringTable( 2 );
		m_OKButtonLabel.text				= StringTable.GetStringTable( 3643 );
		m_ResetButtonLabel.text				= StringTable.GetStringTable( 3649 );
		m_SalonCategoryButtonLabel.text		= StringTable.GetStringTable( 3638 );
		m_StoneBuyButtonLabel.text			= StringTable.GetStringTable( 3656 );
	}

	//!< ヘルプ本情報の設定
	private void SetHelpBookElement()
	{
		// The help button stays only when an enabled invite entry for this window exists and its
		// help book id resolves; otherwise it is hidden.
		ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find( UiWindowNameEnum.HairSalonMenu );
		if( element != null )
		{
			ContentInviteElement iv_element = (ContentInviteElement)element;
			if( iv_element.isEnable == true )
			{
				m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find( iv_element.help_book_id );
			}
		}

		if( m_helpBookElement == null )
		{
			m_helpBookButton.SetActive( false );
		}
	}

	/// Start
	IEnumerator Start()
	{
        // Back key is ignored while loading. The order below matters: quest list before
        // CreateList, the avatar clone before ClickReset triggers UpdateAvatar, and CreatePriceBar
        // before ClickReset because ClickBar calls SetRightInfo, which indexes the price bars.
        isBackKey = false;
		//クエストクリア番号一覧取得
		yield return CommonApi.QuestClearListStart (
			( response ) => {
				// On a failed reply the set stays empty and the lists are built without cleared
				// quests.
				if (response.result == ServerApiResult.AC_OK) {
					foreach (QuestClearInfo wk_info in response.infoS) {
						m_QuestClearNoList.Add (wk_info.quest_id);
					}
				}
			}
		);

		//キャラステータス（所持G取得用）
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (
			(response) => { 
				haveMoney = response.inHaveMoney;
				m_HaveMoneyValLabel.text = string.Format( "{0:#,0}G", response.inHaveMoney );
			},
			new ChrStatRequestPacket () 
		);

		// A clone, so preview edits do not touch the player's avatar until the server accepts a
		// change.
		m_AvaDisp = (AvatarDisplay)PlayerController.inst.GetAvatar.Clone();

		//アイテムリスト取得
		yield return GetItemList ();

		//カテゴリ生成
		CreateCategoryBar ();

		//カテゴリ毎リストを生成
		CreateList ();

		//バーの生成
		CreateBar();
		UpdateBar();
		CreatePriceBar();

		//選択位置とリセットボタンを押下
		yield return ClickReset();

		CheckHeadButton();
        isBackKey = true;
	}

	/// <summary>
	/// Runs after a successful change when the player chooses to continue: reloads item counts,
	/// rebuilds lists and clears every selection. Because all selections are then null, ClickReset
	/// takes its no-dialog path and reselects the now-current settings.
	/// </summary>
	IEnumerator Init()
	{
        isBackKey = false;
		CommonUtil.CreateConnectDialog ();

		//アイテムリスト再取得（所持数の更新）
		yield return GetItemList ();

		CreateList();
		UpdateBar();

		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			data.SetSelectElement( null );
		}
		m_NowSelectBar = null;

		yield return ClickReset();

		CommonUtil.DeleteConnectDialog ();
        isBackKey = true;

		m_FocusCom.SetParts( GetFocusObjList(),true );
	}


	//!< カテゴリ毎リストを生成
	private void CreateList()
	{
		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			// Rebuilt from m_QuestClearNoList each time, so element lists reflect quest progress
			// and items loaded before the call.
			data.CreateElemntList( m_QuestClearNoList );
		}
	}

	//!< 料金バーの生成
	private void CreatePriceBar()
	{
		//*** 生成 ***//
		m_PriceScrollBarPanel.CreateAndSetBar<HairSalonPriceBar>(
			// コールバック設定
			( bar , idx ) => {
				// Price bar n is bound to category n, which lets SetRightInfo index
				// m_HairSalonPriceBarList by category value.
				bar.SetSalonCategory( (SalonCategory)idx );
			},
			// バーのリストを受け取る
			( list ) => {
				m_HairSalonPriceBarList = list;
			},
			// バー生成数
			(int)SalonCategory.ENUM_COUNT,
			// バーのリソースパス
			HairSalonPriceBar.RESOURCE_PATH,
			// このクラスのポインタ
			this
		);
	}

	//!< バーの生成
	private void CreateBar()
	{
		//*** 生成 ***//
		m_ScrollBarPanel.CreateAndSetBar<HairSalonBar>(
			// コールバック設定
			( bar , idx ) => {
				// Idx is the bar's position on the page, used by ChangeSalonCategory to remember
				// which bar was selected.
				bar.Idx = idx;
			},
			// バーのリストを受け取る
			( list ) => {
				m_HairSalonBarList = list;
			},
			// バー生成数
			MAX_BAR_NUM,
			// バーのリソースパス
			"ui/HairSalonMenu/HairSalonBar",
			// このクラスのポインタ
			this
		);

		// Page count for the initial category; ChangeSalonCategory recalculates it on each switch.
		m_BarPageCtrl.CalcMaxPage( m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].ElementListCount, MAX_BAR_NUM );
	}

	/// バー更新
	private void UpdateBar()
	{
		int now_idx = 0;
		// First element index for the page: with NowPageAsIdx at 1, the ten bars receive elements
		// 10 through 19.
		now_idx = (int)m_BarPageCtrl.NowPageAsIdx * MAX_BAR_NUM;
		foreach( HairSalonBar bar in m_HairSalonBarList )
		{
			m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].SetupBar( bar, now_idx );
			now_idx++;
		}
		m_ScrollBarPanel.ScrollReset( false );

		// Bars were refilled, so the focus group is refreshed with the current objects.
		m_FocusCom.SetParts( GetFocusObjList(),false );
	}


	/// コンポーネントクリック時
	public override void OnChildClick( GameObject component )
	{
		// Clicks are dropped on disabled buttons, while any task holds m_isProcessing, and while
		// the preview rebuilds, so a bar click cannot overlap a running avatar update.
		if( component.GetComponent<Collider>().enabled == false || m_isProcessing == true  || avatarUpdating == true)	{ return; }
		switch( component.name )
		{
		case "HairSalonBar" : ClickBar( component ); break;		///< バー
		case "HeadButton"	: ClickHeadButton();	 break;		///< 顔OnOffボタン
		case "CancelButton"	: if( !isCanceled ){ StartCoroutine( ClickCancel() ); }break;	///< キャンセルボタン押下
		case "SalonCategoryButton" : CategoryOpen();  break;	///< カテゴリ選択ボタン
		case "ZoomInButton" : StartZoomIn();  break;
		case "ZoomOutButton" : StartZoomOut();  break;
		case "OKButton"		: StartCoroutine( ClickOK() );	 break;	///< OKボタン
		case "ResetButton"	: StartCoroutine( ClickReset() ); break;		///< リセットボタン
		case "StoneBuyButton": ClickStoneBuyButton(); break;	///< メイクアップ石購入ボタン
		case "HelpBookButton": ClickHelpBookButton();	break;	///< ヘルプ本ボタン
		// The full-screen collider behind the open category list; clicking it toggles the list
		// closed, except during the stone flow.
		case "Collider"		: if( m_BuyStoneNow == false ){ CategoryOpen(); }break;	///< コライダー押下

		}
	}

	/// バックキー入力
	public override void OnBackKey()
	{
		if( isBackKey == true && isCanceled ==false)
		{
			StartCoroutine( ClickCancel() );
		}
	}

	/// コンポーネントプレス時
	public override void OnChildPress( GameObject component, bool isPressed )
	{
		switch( component.name )
		{
		case "RotCol"		: 
			// Rotation follows the press: true while held, false on release.
			HairSalonManager.Instance.IsRotate = isPressed;
			break;
		default: break;

		}
	}

	private void StartZoomIn()
	{
		// Button tweens swap only when the manager accepts the zoom, so they stay in step with the
		// camera state.
		if( HairSalonManager.Instance.StartZoomIn() == true )
		{
			m_zoomInTween.Play( true );
			m_zoomOutTween.Play( false );
		}
	}

	private void StartZoomOut()
	{
		if( HairSalonManager.Instance.StartZoomOut() == true )
		{
			m_zoomInTween.Play( false );
			m_zoomOutTween.Play( true );
		}
	}

	/// キャンセルボタン押下
	private IEnumerator ClickCancel()
	{
		m_isProcessing = true;
		isCanceled = true;
		// Defaults to true so an unchanged screen closes without asking.
		bool result = true;
        bool isChenged = false;

        //変更されているかチェックします
	    foreach ( HairSalonCategory data in m_SalonCategoryDataArray )
	    {
	        if ( data.IsChanged )
	        {
	            isChenged = true;
	            break;
	        }
        }

        if (isChenged)
	    {
	        result = false;
	        YesNoWindow yesnoWindow = YesNoWindow.Create(
	            (res) => result = res
	        );
	        yesnoWindow.SetModal();

	        yesnoWindow.SetButtonText( StringTable.GetStringTable( 11 ), StringTable.GetStringTable( 12 ) );
	        yesnoWindow.SetText( StringTable.GetStringTable(2), StringTable.GetStringTable( 3651 ) );

	        // The window may be destroyed elsewhere, so the loop and the destroy both check for
	        // null.
	        while ( yesnoWindow != null && yesnoWindow.gameObject != null && yesnoWindow.gameObject.activeSelf ) { yield return null; }
	        if ( yesnoWindow != null && yesnoWindow.gameObject != null )
	        {
	            DestroyImmediate( yesnoWindow.gameObject );
	        }
       }

        if (result)
		{
            yield return HairSalonManager.Instance.Close();
		}
        // Reached only when the player declined to close; both flags are reset so input works
        // again.
        isCanceled = false;
        m_isProcessing = false;
    }

	/// リセットボタン押下
	private IEnumerator ClickReset()
	{
		m_isProcessing = true;
		isBackKey = false;
		bool isChenged = false;
		bool isNonSelect = false;
		// isChenged is true if any category differs from the current setting; isNonSelect is true
		// if any category has no selection.
		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			if( !isChenged && data.IsChanged ){ isChenged = true; }
			if( !isNonSelect && !data.IsSelected ){ isNonSelect = true; }
		}

		// どのタブも選択されてない時
		if( isNonSelect == false && isChenged == false ){ isBackKey = true; m_isProcessing = false; yield break; }

		// どのタブか一つが選択されている時

		// 選択してたものを付けていたものに変更

		if(isNonSelect == false)
		{
			bool result = false;
			YesNoWindow yesnoWindow = YesNoWindow.Create(
				( res ) => result = res
			);
			yesnoWindow.SetModal();

			yesnoWindow.SetButtonText( StringTable.GetStringTable( 11 ), StringTable.GetStringTable( 12 ) );
			yesnoWindow.SetText( StringTable.GetStringTable( 3649 ), StringTable.GetStringTable( 3650 ) );

			while( yesnoWindow.gameObject.activeSelf ){ yield return null; }
			DestroyImmediate( yesnoWindow.gameObject );

			if( result == false ){ isBackKey = true; m_isProcessing = false; yield break; }
		}

		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			data.SelectCurrentCharaSetting();
		}

		// Page and bar index stored for the shown category; the bar is clicked to highlight it and
		// refresh price and preview.
		int page = m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].BeforeSelectPage;
		int barIndex = m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].BeforeSelectBarIndex;
		
		m_BarPageCtrl.NowPage = page;
		UpdateBar();
		// Cleared so ClickBar does not take the same-bar early return when the stored bar is
		// already highlighted.
		m_NowSelectBar = null;
		ClickBar( m_HairSalonBarList[ barIndex ].gameObject );

		isBackKey = true;
		m_isProcessing = false;
	}

	/// OKボタン押下
	private IEnumerator ClickOK()
	{
		yield return ChangeHairTask( false );
	}

	/// 髪変更タスク
	private IEnumerator ChangeHairTask( bool useMakeupStone )
	{
		m_isProcessing = true;

		bool Result = false;
		// The stone routes have already asked the player, so no second confirmation is shown.
		if( useMakeupStone )
		{ 
			Result = true;
		}
		else
		{
			YesNoWindow ynW = YesNoWindow.Create(
				( res ) => { Result = res; }
			);
			ynW.SetModal();
			ynW.SetButtonText( StringTable.GetStringTable( 10 ), StringTable.GetStringTable( 2 ) );
			ynW.SetText( StringTable.GetStringTable( 3643 ), StringTable.GetStringTable( 3644 ) );
			while( ynW.gameObject.activeSelf ){ yield return null; }
			DestroyImmediate( ynW.gameObject );
		}

		if( Result == true )
		{
            // The casts fix the wire types per category; the array index follows the SalonCategory
            // order. Note that skin colour is passed before face type in the call below.
            ushort hair_type       = (ushort)m_SalonCategoryDataArray[ 0 ].SendChangeID;
			byte   hair_color      = (byte)m_SalonCategoryDataArray[ 1 ].SendChangeID;
			short  face_type       = (short)m_SalonCategoryDataArray[ 2 ].SendChangeID;
			byte   skin_color      = (byte)m_SalonCategoryDataArray[ 3 ].SendChangeID;

            isBackKey = false;
            CommonUtil.CreateConnectDialog();

			//リクエストパケット
			ServerApiResult serverAPIResult = ServerApiResult.AC_ERROR;

            yield return CommonApi.HairSalonModify(
            (result) =>
			{
				serverAPIResult = result;
			},
			hair_type,
			hair_color,
			skin_color,
			face_type,
			useMakeupStone
		);
        
			if( serverAPIResult == ServerApiResult.AC_OK )
			{
				//チェンジしたのでキャラモデルを変更する
				foreach( HairSalonCategory data in m_SalonCategoryDataArray )
				{
					// Applies the accepted choices to the real player avatar, then rebuilds it at
					// the quality chosen in options.
					data.SetupCharaModel( PlayerController.inst.GetAvatar );
				}
				AvatarUtilBase.GraphicsQualityType myPlGQuality = PlayerController.inst.GetGraphicsQualityByOptionSetting( SceneManager.inst.GQAccess_Current );
				PlayerController pc = PlayerController.inst;
				yield return AvatarUtil.SetAvatarTask( pc, pc.GetAvatar, pc.equip_weapon_category, pc.dual_weapon_type, myPlGQuality);

				//所持Gを再取得
				yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket> (
					(response) => { 
					haveMoney = response.inHaveMoney;
					m_HaveMoneyValLabel.text = string.Format( "{0:#,0}G", response.inHaveMoney );
					}
				, new ChrStatRequestPacket () );

                //前画面に戻ります
                CommonUtil.DeleteConnectDialog();
				// Choosing yes stays on the screen through Init; no closes the salon.
				YesNoWindow ynW = YesNoWindow.Create(
					( res ) => { Result = res; }
				);
				ynW.SetModal();
				ynW.SetButtonText( StringTable.GetStringTable( 3646 ), StringTable.GetStringTable( 3647 ) );
				ynW.SetText( StringTable.GetStringTable( 3643 ), StringTable.GetStringTable( 3645 ) );
				while( ynW.gameObject.activeSelf ){ yield return null; }
				DestroyImmediate( ynW.gameObject );

				if( Result == true )
				{
					yield return Init();
				}
				else
				{
					yield return HairSalonManager.Instance.Close();
				}
			}
			else
			{
				CommonUtil.DeleteConnectDialog();
				OKWindow okWindow = OKWindow.Create();
				okWindow.SetModal();
				okWindow.SetText( StringTable.GetStringTable( 2110 ), StringTable.GetStringTable( 2110 ) );
				while( okWindow.gameObject.activeSelf ) { yield return null; }
				DestroyImmediate( okWindow.gameObject );
			}
		}
        // Reached on every path, including a declined confirmation and a server error, so input is
        // always restored.
        isBackKey = true;
        m_isProcessing = false;
        yield break;
    }

	private void ClickBar( GameObject barObject )
	{
		HairSalonBar bar = barObject.GetComponent<HairSalonBar>();

		// 選択が同じなら何もしない
		if( bar == m_NowSelectBar ){ return; }

		// 選択されていたものの色を戻す
		if( m_NowSelectBar != null )
		{
			m_NowSelectBar.ChangeColor( false );
		}

		// 選択されたものの色を変更する
		bar.ChangeColor( true );
		m_NowSelectBar = bar;

		// The selection lives in the category data, not the bar, so it survives page and category
		// changes.
		m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ].SetSelectElement( bar.SalonElement );

		// 右側の情報を更新
		SetRightInfo();
 
        //Avaterのアップデート
        StartCoroutine(UpdateAvatar());
    }


	/// 頭onOffボタン押下
	private void ClickHeadButton()
	{
		// The label is chosen from the state before the flip.
		if( !m_IsHead ){ m_HeadOnOffLabel.text = StringTable.GetStringTable( 3637 ); }
		else{ m_HeadOnOffLabel.text = StringTable.GetStringTable( 3636 ); }

		m_IsHead = !m_IsHead;

		StartCoroutine( UpdateAvatar() );
	}

	//!< ヘルプ本ボタン押下
	private void ClickHelpBookButton()
	{
		if( m_helpBookElement == null ) { return; }

		// This panel is hidden while help is shown and reactivated from the help callback.
		gameObject.SetActive( false );
		HelpContentExec.Create( ( res ) =>
		{
			gameObject.SetActive( true );
		}, m_helpBookElement );
	}

	//!< メイクアップ石購入ボタン押下
	private void ClickStoneBuyButton()
	{
		StartCoroutine( StoneBuyTask() );
	}

	/// メイクアップ石購入タスク
	private IEnumerator StoneBuyTask()
	{
		m_isProcessing = true;
		isBackKey = false;

		//所持しているかチェック
		bool isHaveStone = false;
		// Stays 0 if the constant entry is missing; otherwise the entry's first value is parsed as
		// the stone item number.
		int itemNo = 0;
		ConstElement ele = GlobalResources.GLOBAL_RESOURCES.constData.Find( GameConstants.HAIR_SALON_MAKEUP_STONE_NO );
		if( ele != null )
		{
			itemNo = int.Parse( ele.value[ 0 ] );
		}
		yield return CheckHaveStoneItem( ( res ) => { isHaveStone = res; }, itemNo );

		// コライダーを無効
		m_BuyStoneNow = true;
		// The full-screen collider catches clicks over the screen during the dialog; m_BuyStoneNow
		// keeps its click handler from opening the category list.
		m_SalonCategoryCollider.enabled = true;

		// 画面差し替え
		if( isHaveStone == false )
		{
			// Not owned: the purchase dialog decides, and YES runs the change paying with a stone.
			HairSalonMakeupStoneBuyDialog.Create ( delegate( GameConstants.WindowResult res )
            {
                m_BuyStoneNow = false;
                m_SalonCategoryCollider.enabled = false;

                isBackKey = true;
                m_isProcessing = false;

                if ( res == GameConstants.WindowResult.YES )
                {
                    StartCoroutine ( ChangeHairTask ( true ) );
                }
            } );
		}
		else
		{
			// Owned: a yes/no dialog shows the stone's name, and yes runs the change with the
			// stone.
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find( itemNo );

			YesNoExec yesnoWindow = YesNoExec.Create(
				( res ) => {
					// Flags are cleared before ChangeHairTask, which sets m_isProcessing again
					// itself.
					m_BuyStoneNow = false;
					m_SalonCategoryCollider.enabled = false;

					isBackKey = true;
					m_isProcessing = false;
					if( res == true )
					{
						StartCoroutine( ChangeHairTask( true ) );
					}
				}, 
				StringTable.GetStringTable( 3656 ), 
				StringTable.GetStringTable( 3659 ) + "\n\n" + element.jpName,
				true
			);
		}

	
	}

	/// メイクアップ石の所持チェック
	private IEnumerator CheckHaveStoneItem(System.Action<bool> result, int itemNo)
	{
		// Looks for the stone first in bag mail, then in the inventory; the connect dialog is
		// removed on every return path.
		CommonUtil.CreateConnectDialog ();

		//メール取得
		MailInfo? mailInfo = null;
		yield return CommonApi.MailLoadListStart (
			delegate(MailInfo[] dst) {
				foreach(MailInfo info in dst){
					// Takes the first bag-group mail carrying this item number with a nonzero item
					// count.
					if(info.appended_item_count > 0 && info.appended_item_no == itemNo){
						mailInfo = info;
						break;
					}
				}
			},MailGroup.BAG
		);

		if (mailInfo != null) {
			//メールに残っているので回収
			ServerApiResult gainRes = ServerApiResult.AC_ERROR;
			yield return CommonApi.MailGainItemStart (
				delegate(ServerApiResult res) { gainRes = res; },
				MailGroup.BAG,
				((MailInfo)mailInfo).mail_no,
				1
			);
			if (gainRes == ServerApiResult.AC_OK) {
				CommonUtil.DeleteConnectDialog ();
				result (true);
				yield break;
			}
		}

		bool inBag = false;
		yield return CommonApi.GetInventoryItemListStart (
			delegate(InventoryListResponsePacket inventory) {
				foreach(InventoryListResponsePacket.Bag info in inventory.inBag){
					if(info.itemNo == itemNo){
						inBag = true;
						break;
					}
				}
			}
		);
		// Found in the inventory, so it reports true with nothing to claim.
		if (inBag) {
			//バッグ内にもあるので回収
			CommonUtil.DeleteConnectDialog ();
			result (true);
			yield break;
		}

		CommonUtil.DeleteConnectDialog ();
		result (false);
		yield break;
	}

	//!< カテゴリを選択（理容タブが選択された時）
	private void ChangeSalonCategory( SalonCategory selectSaconCategory )
	{
		HairSalonCategory wk_PreCategory = m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ];

		m_SelectSalonCategory = selectSaconCategory;

		HairSalonCategory wk_NewCategory = m_SalonCategoryDataArray[ (int)m_SelectSalonCategory ];

		// Saves the outgoing category's place: the current page and highlighted bar index if a bar
		// is highlighted, otherwise its earlier saved values. For example, hair type on page 2
		// with bar 3 highlighted saves (2, 3) before switching to hair colour.
		int wk_Page = (m_NowSelectBar != null) ? m_BarPageCtrl.NowPage : wk_PreCategory.BeforeSelectPage;
		int wk_BarIndex = (m_NowSelectBar != null) ? m_NowSelectBar.Idx : wk_PreCategory.BeforeSelectBarIndex;
		wk_PreCategory.SetBeforeSelect( wk_Page, wk_BarIndex );	//変更前選択状態記憶

		m_BarPageCtrl.NowPage = wk_NewCategory.BeforeSelectPage;

		m_BarPageCtrl.CalcMaxPage( wk_NewCategory.ElementListCount, MAX_BAR_NUM );	//バー全体のページを計算
		UpdateBar();	//バー再表示

		// Highlights the saved bar index of the new category on its restored page.
		m_NowSelectBar = m_HairSalonBarList[ wk_NewCategory.BeforeSelectBarIndex ];
		m_HairSalonBarList[ wk_NewCategory.BeforeSelectBarIndex ].ChangeColor( true );	//選択色設定

		m_SalonCategoryButtonLabel.text = GetSalonCategoryName( m_SelectSalonCategory );
	}

	//!< アバター画像のアップデート中フラグ
	private bool avatarUpdating { get; set; }
	//!< アバター画像のアップデート
	private IEnumerator UpdateAvatar()
	{
		// Blocks clicks and the back key until the preview model is rebuilt.
		avatarUpdating = true;
		isBackKey = false;
		CommonUtil.CreateConnectDialog ();

		//モデルの更新
		AvatarDisplay wk = m_AvaDisp;
		if( m_IsHead )
		{
			// The head item is shown only when the head toggle is on; 0 removes it from the
			// preview.
			wk.head_id = PlayerController.inst.GetAvatar.head_id;
			wk.head_id_org = PlayerController.inst.GetAvatar.head_id_org;
		}
		else
		{
			wk.head_id = 0;
			wk.head_id_org = 0;
		}

		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			// Every category writes its selection onto the preview, so changes in other categories
			// stay visible.
			data.SetupCharaModel( wk );
		}
		// The preview is always built at low graphics quality.
		yield return AvatarUtil.SetAvatarTask( HairSalonManager.Instance.Model, wk, AvatarUtilBase.GraphicsQualityType.LOW);

		//アップデートのアニメーションを切れ目なく行うためにSkinMeshRendererが非アクティブの時もコマ送りするように有効化。
		SkinnedMeshRenderer sMesh = HairSalonManager.Instance.Model.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
		if(sMesh != null)
		{
			sMesh.updateWhenOffscreen = true;
		}
		CommonUtil.DeleteConnectDialog ();

		isBackKey = true;
		avatarUpdating = false;


	}

	private IEnumerator GetItemList()
	{
		// Cleared first so repeated calls, as from Init, do not double counts.
		m_ItemList.Clear();
		//Bag + GarageからItem取得
		yield return CommonUtil.GetBagAndGarageItemList(
			delegate(List<InventoryListResponsePacket.Bag> bag, List<InventoryListResponsePacket.Bag> garage)
			{
				m_ItemList.AddRange( bag );
				m_ItemList.AddRange( garage );
			},
			false
		);
	}

	//!< 頭OffOnボタンの描画チェック
	private void CheckHeadButton()
	{
		// The head toggle is usable only when the player actually wears a head item.
		if( PlayerController.inst.GetAvatar.head_id != 0 )
		{
			m_HeadOnOffLabel.color = Color.white;
			m_HeadOnOffSprite.color = Color.white;
			m_HeadOnOffSprite.transform.parent.GetComponent< Collider >().enabled = true;
		}
		else
		{
			m_HeadOnOffLabel.color = Color.gray;
			m_HeadOnOffSprite.color = Color.gray;
			m_HeadOnOffSprite.transform.parent.GetComponent< Collider >().enabled = false;
		}
	}

	/// 右側情報の設定
	private void SetRightInfo()
	{
		//「購入」ボタンの有効/無効処理
		bool isChange = false;
		// Each category fills the price bar at its own index, and isChange records whether any
		// category differs from the current setting.
		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			data.SetupPriceBarElement( m_HairSalonPriceBarList[ (int)data.SalonCategory ] );
			if( !isChange && data.IsChanged ){ isChange = true; }
		}
		// The stone button needs only a change, not gold or items; platforms with IgnoreACShop
		// leave it hidden and untouched.
		if( !AvabelSetting.Instance.GetDataOnPlatform ().IgnoreACShop) {
			if (isChange)
			{
				m_StoneBuyButtonSprite.transform.parent.GetComponent< Collider >().enabled = true;
				m_StoneBuyButtonLabel.color = Color.white;
				m_StoneBuyButtonSprite.color = Color.white;
			}
			else
			{
				m_StoneBuyButtonSprite.transform.parent.GetComponent< Collider >().enabled = false;
				m_StoneBuyButtonLabel.color = Color.gray;
				m_StoneBuyButtonSprite.color = Color.gray;
			}
		}
		//「OK」ボタンの有効/無効/色変更処理と所持アイテムテキスト
		IsHaveItem(
			( res, dic ) => {
				// OK needs all three: enough items, enough gold and at least one change.
				if( res == true && IsMoney() == true && isChange == true )
				{
					m_OKButtonSprite.transform.parent.GetComponent< Collider >().enabled = true;
					m_OKButtonLabel.color = Color.white;
					m_OKButtonSprite.color = Color.white;
				}
				else
				{
					m_OKButtonSprite.transform.parent.GetComponent< Collider >().enabled = false;
					m_OKButtonLabel.color = Color.gray;
					m_OKButtonSprite.color = Color.gray;
				}

				foreach( HairSalonCategory data in m_SalonCategoryDataArray )
				{
					// Each price bar marks its required item as owned or not using the per-item
					// result.
					data.SetupPriceBarItem( m_HairSalonPriceBarList[ (int)data.SalonCategory ], dic );
				}
			}
		);
		//合計金額
		m_SumMoneyValLabel.text = string.Format( "{0:#,0}G", GetSumMoney () );
	}

	//!< アイテム所持チェック
	private void IsHaveItem( System.Action<bool, CompactDictionary<int, bool>> res )
	{
		// wk_dic maps item number to total count needed; wkRes_dic maps item number to whether
		// enough is owned.
		CompactDictionary<int, int> wk_dic = new CompactDictionary<int, int> ();
		CompactDictionary<int, bool> wkRes_dic = new CompactDictionary<int, bool> ();

		//アイテムの必要個数を足しこむ
		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			// Only changed categories that need an item count; item number 0 means none.
			if( data.SelectElement.ItemNo != 0 && data.IsChanged )
			{
				if( wk_dic.ContainsKey( data.SelectElement.ItemNo) )
				{
					// Requirements for the same item add up: hair type needing 2 and hair colour
					// needing 1 of the same item require 3.
					wk_dic[ data.SelectElement.ItemNo ] += data.SelectElement.ItemCount;
				}
				else
				{
					wk_dic.Add( data.SelectElement.ItemNo, data.SelectElement.ItemCount );
				}
			}
		}

		//必要個数があるかチェック
		foreach( int itemNo in wk_dic.Keys )
		{
			int count = 0;
			foreach( InventoryListResponsePacket.Bag item in m_ItemList )
			{
				if( item.itemNo == itemNo )
				{
					// Counts from bag and garage entries add up, so 1 in the bag plus 2 in the
					// garage meet a need of 3.
					count += item.itemCount;
				}
			}
			bool haveItmeFlag = (wk_dic[ itemNo ] <= count) ? true : false;
			wkRes_dic.Add( itemNo, haveItmeFlag );
		}

		//true/falseを判定
		foreach( bool haveItem in wkRes_dic.Values )
		{
			// Reports false as soon as one item is short, still passing the full result map; with
			// no required items the map is empty and the result is true.
			if( haveItem == false )
			{ 
				res( false, wkRes_dic );
				return;
			}
		}

		res( true, wkRes_dic );
	}

	/// お金が足りているかチェック
	private bool IsMoney()
	{
		int sumMoney = GetSumMoney();
		// Equal amounts count as enough: 1,500 G held covers a 1,500 G total.
		if( sumMoney <= haveMoney )
		{
			return true;
		}

		return false;
	}

	/// 合計金額の取得（変更しているもの）
	private int GetSumMoney()
	{
		int sumMoney = 0;
		foreach( HairSalonCategory data in m_SalonCategoryDataArray )
		{
			// Only changed categories cost gold: a changed hair type at 1,000 and a changed skin
			// colour at 500 give 1,500 while unchanged categories add nothing.
			if( data.IsChanged ){ sumMoney += data.SelectElement.Price; }
		}

		return sumMoney;
	}

	//!< バー用ボタンとグリッドの生成
	public void CreateCategoryBar()
	{
		GameObject barObj = (GameObject)Resources.Load( CATEGORY_BAR_RESOURCE );
		for( int n = 0; n < m_SalonCategoryBarArray.Length; n++ )
		{
			// One bar per category, with CategoryNo equal to the category's numeric value, which
			// CategorySort casts back to SalonCategory.
			m_SalonCategoryBarArray[ n ] = CommonApi.CreatePreUI( barObj, m_SalonCategoryGrid.transform ).GetComponent<CategoryBar>();
			m_SalonCategoryBarArray[ n ].CategoryNo = n;
			m_SalonCategoryBarArray[ n ].CategoryName = GetSalonCategoryName( (SalonCategory)n );
			m_SalonCategoryBarArray[ n ].transform.parent = m_SalonCategoryGrid.transform;
			m_SalonCategoryBarArray[ n ].transform.localPosition = Vector3.zero;
			m_SalonCategoryBarArray[ n ].transform.localScale = Vector3.one;
			m_SalonCategoryBarArray[ n ].eventReceiver = gameObject;
			// The bar invokes the method named by EVENT_METHOD_NAME on this object, so renaming
			// CategorySort breaks category selection.
			m_SalonCategoryBarArray[ n ].callWhenSelected = EVENT_METHOD_NAME;
		}
		m_SalonCategoryGrid.Reposition();

		// ボタン群を非表示
		m_SalonCategoryTweenScale.enabled = false;
		// The list starts closed and inactive; CategoryOpen reactivates it before toggling.
		m_SalonCategoryTweenScale.Reset( false );
		CommonUtil.SetActiveRecursively( m_SalonCategoryTweenScale.gameObject, false );

		// コライダーの設定
		m_SalonCategoryCollider.size = new Vector3( GameSystem.UIRootWidth, GameSystem.UIRootHeight, 0f );
		m_SalonCategoryCollider.enabled = false;

		m_SalonCategoryButtonLabel.text = GetSalonCategoryName( m_SelectSalonCategory );

		// The category bars exist now, so the category focus group is refreshed with them.
		m_CatFocus.SetParts( GetFocusCatList(),true );
	}

	//!< カテゴリの並び替え
	//!< バーから呼ばれる
	private void CategorySort( CategoryBar bar )
	{
		// ボタンを隠す
		CategoryOpen();

		// Choosing the already-shown category only closes the list.
		if( (int)m_SelectSalonCategory == bar.CategoryNo ){ return; }

		// 表示中カテゴリを変更する
		ChangeSalonCategory( (SalonCategory)bar.CategoryNo );
	}

	/// カテゴリタブバーの「開く/閉じる」
	public void CategoryOpen()
	{
		// アクティブ化してトグル処理
		CommonUtil.SetActiveRecursively( m_SalonCategoryTweenScale.gameObject, true );
		// Each call flips the list between open and closed.
		m_SalonCategoryTweenScale.Toggle();

		// コライダーの有効/無効
		m_SalonCategoryCollider.enabled = !m_SalonCategoryCollider.enabled;
		m_CatFocus.gameObject.SetActive( m_SalonCategoryCollider.enabled );
	}

	/// カテゴリタブバーのトゥイーン終了イベント
	public void CategoryTweenEnd()
	{
		// 押下出来なくなったらバーを非アクティブ
		if( !m_SalonCategoryCollider.enabled )
		{
			// Runs only when the list has just closed, deactivating the bars after the closing
			// tween ends.
			foreach( CategoryBar bar in m_SalonCategoryBarArray )
			{
				CommonUtil.SetActiveRecursively( bar.gameObject, false );
			}
		}
	}

	//!< 理容カテゴリ取得
	private string GetSalonCategoryName( SalonCategory salonKind )
	{
		switch( salonKind )
		{
		case SalonCategory.HairType: return StringTable.GetStringTable( 3638 );
		case SalonCategory.HairColor: return StringTable.GetStringTable( 3639 );
		case SalonCategory.FaceType: return StringTable.GetStringTable( 3653 );
		case SalonCategory.SkinColor: return StringTable.GetStringTable( 3654 );
		}
		return string.Empty;
	}

	public static CharactorPartsInfo GetHairTypeInfo( int id )
	{
		// Returns the first entry in the loaded table whose id matches.
		CharactorPartsInfo wk = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.Find( (info) => { return info.id == id; } );
		return wk;
	}

	public static CharactorColorInfo GetHairColorInfo( int id )
	{
		CharactorColorInfo wk = GlobalResources.GLOBAL_RESOURCES.charaHairColorList.Find( (info) => { return info.id == id; } );
		return wk;
	}

	public static CharactorPartsInfo GetFaceTypeInfo( int id )
	{
		CharactorPartsInfo wk = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.Find( (info) => { return info.id == id; } );
		return wk;
	}

	public static CharactorColorInfo GetSkinColorInfo( int id )
	{
		CharactorColorInfo wk = GlobalResources.GLOBAL_RESOURCES.charaSkinColorList.Find( (info) => { return info.id == id; } );
		return wk;
	}

	private void SetFocus()
	{
		// Two focus groups in row mode: the main screen controls and the category list. Submitting
		// on the category button activates the category group.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.Row, gameObject );
		m_FocusCom.onSubmitKeyAction = ( GameObject submitted ) => {
			if( submitted != null && submitted.name == "SalonCategoryButton" )
			{
				m_CatFocus.gameObject.SetActive( true );
			}
		};

		m_CatFocus = UIFocusableComponent.CreateAndSetFocus( GetFocusCatList().ToArray(), UIFocusableComponent.OperationMode.Row, gameObject );
		m_CatFocus.onSubmitKeyAction = ( GameObject submitted ) => {
			m_CatFocus.gameObject.SetActive( false );
		};
		// The category group starts inactive and becomes active only while the list is open.
		m_CatFocus.gameObject.SetActive( false );
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> wkList = new List<GameObject>();
		// The order added here is the focus navigation order: head toggle, reset, category button,
		// bars, page controls, price bars, cancel, stone buy, OK.
		wkList.Add( m_HeadOnOffLabel.transform.parent.gameObject );
		wkList.Add( m_ResetButtonLabel.transform.parent.gameObject );
		wkList.Add( m_SalonCategoryButtonLabel.transform.parent.gameObject );

		foreach( HairSalonBar bar in m_HairSalonBarList )
		{
			wkList.Add( bar.gameObject );
		}

		wkList.AddRange( m_BarPageCtrl.GetFocusObjList() );

		foreach( HairSalonPriceBar bar in m_HairSalonPriceBarList )
		{
			wkList.Add( bar.gameObject );
		}

		wkList.Add( m_CancelLabel.transform.parent.gameObject );
		wkList.Add( m_StoneBuyButtonLabel.transform.parent.gameObject );
		wkList.Add( m_OKButtonLabel.transform.parent.gameObject );

		return wkList;
	}

	private List<GameObject> GetFocusCatList()
	{
		List<GameObject> wkList = new List<GameObject>();
		foreach( CategoryBar bar in m_SalonCategoryBarArray )
		{
			// Null entries are skipped because this also runs in Awake, before CreateCategoryBar
			// fills the array.
			if( bar != null ){ wkList.Add( bar.gameObject ); }
		}

		return wkList;
	}
}
