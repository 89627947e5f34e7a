/*
 * Shows the details of one item from the item table: a 3D preview (furniture model, pet model or
 * avatar gear) or a text panel with its stats and description. Create instantiates the prefab and
 * calls Initialize. Initialize looks up the item and sends it down a furniture, pet or generic
 * item path; the pet and item paths are coroutines that set the title, fill the description panel
 * and then choose a mode. ShowPreviewWindow and ShowStatusWindow are the only places that swap the
 * two mode roots, the button highlights and m_dispMode, and the two mode buttons check m_dispMode
 * first.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CopperCoinGashaStatusWindow : UiPanelControl
{
	#region static member variable
	/// <summary>
	/// Prefab path that Create passes to CommonApiBase.CreateUi under the 2D UI root.
	/// </summary>
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaStatusWindow";

	/// <summary>
	/// The selected mode button's back gets SELECT_SPRITE plus BUTTON_SELECT_COLOR, while the other
	/// gets this sprite with a white tint.
	/// </summary>
	private static readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	private static readonly string SELECT_SPRITE = "windowFrameWhite";
	// 選択してるボタンの色
	private static readonly Color32 BUTTON_SELECT_COLOR = new Color32(0x54, 0xff, 0, 0x50);
	#endregion
	#region member variable
	[SerializeField] UILabel m_title_label;
	// ボタンのラベル
	[SerializeField] UILabel m_preview_button_label;
	[SerializeField] UILabel m_status_button_label;
	[SerializeField] UILabel m_close_button_label;
	// ボタンの背景
	[SerializeField] UISprite m_preview_button_back;
	[SerializeField] UISprite m_status_button_back;
	[SerializeField] UISprite m_viewer_back;
	// プレビュー
	[SerializeField] GameObject m_preview_mode_root;
	[SerializeField] PetViewer m_pet_viewer;
	
	[SerializeField] AvatarPreview m_avatar_viewer;
	[SerializeField] Camera m_avatar_camera;
	[SerializeField] Vector3 m_avatar_camera_local_position;
	[SerializeField] UIViewport m_avatar_camera_view_port;
	[SerializeField] bool m_avatar_viewer_light;

	[SerializeField] Transform m_preview_top_left;
	[SerializeField] Transform m_preview_bottom_right;
	[SerializeField] GameObject m_preview_collider;
	// ステータス表示
	[SerializeField] GameObject m_status_mode_root;
	[SerializeField] ItemDescPanel m_states_desc_panel;
	/// <summary>
	/// Null when the requested item_no has no table entry; ShowPreviewWindow checks it before
	/// starting the avatar preview.
	/// </summary>
	ItemElement m_element	= null;
	
	/// <summary>
	/// Created in Awake and bounded by the top-left and bottom-right transforms; it drives the
	/// furniture preview and is switched by is_enabled_preview.
	/// </summary>
	private ModelViewer m_model_viewer;
	// 現在の表示モード.Viewer/Status
	private DispMode m_dispMode	= DispMode.None;
	#endregion
	#region properties
	// 閉じるボタン
	protected GameObject close_button	{
		// Each button object is the parent of its label, so the label fields locate the buttons
		// that Awake attaches actions to and that the focus list uses.
		get{ return m_close_button_label.transform.parent.gameObject; }
	}
	// 閉じるボタンのテキストラベル
	protected string close_button_label_text	{
		set{ m_close_button_label.text	= value; }
	}
	
	// プレビューボタン
	protected GameObject preview_button	{
		get{ return m_preview_button_label.transform.parent.gameObject; }
	}
	
	// ステータスボタン
	protected GameObject status_button	{
		get{ return m_status_button_label.transform.parent.gameObject; }
	}
	protected ItemDescPanel item_desc_panel	{
		get{ return m_states_desc_panel; }
	}
	public string status_button_label_text
	{
		set { m_status_button_label.text = value; }
	}
	#endregion
	#region grobal function
	// 作成
	// item_no : 表示するアイテム番号。0なら何もなしで作成
	public static CopperCoinGashaStatusWindow Create(int item_no)
	{
		// Prefabを生成
		GameObject win_obj = CommonApiBase.CreateUi("UI Root (2D)", RESOURCE_PATH);
		CopperCoinGashaStatusWindow win = win_obj.GetComponent<CopperCoinGashaStatusWindow>();
		// Runs right after instantiation, so Awake's button wiring and focus setup are already in
		// place.
		win.Initialize(item_no);
		return win;
	}
	#endregion
	#region private function
	protected override void Awake()
	{
		base.Awake();
		m_close_button_label.text	= StringTable.GetStringTable((StringTable.TableData)0);
		m_preview_button_label.text	= StringTable.GetStringTable((StringTable.TableData)3923);
		m_status_button_label.text	= StringTable.GetStringTable((StringTable.TableData)3924);
		// Each action is attached to the button object, the label's parent, rather than to the
		// label itself.
		m_close_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action	= new System.Action( ClickCloseButton );
		m_preview_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action	= new System.Action( CheckToExecShowPreview );
		m_status_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action	= new System.Action( CheckToExecShowStatus );
		m_model_viewer	= ModelViewer.Create( this.gameObject, m_preview_top_left, m_preview_bottom_right, m_preview_collider );
		// Focus starts on the close button; the focus order comes from the virtual
		// GetFocusObjects.
		SetFocus();
	}

	private void Start()
	{
		// Start runs before the first frame update, so for a window made by Create these resets
		// come after the synchronous part of Initialize.
		m_avatar_viewer.ResetRootPos();
		m_avatar_viewer.ResetModelTransform();
		m_avatar_viewer.ResetPreviewCamera();
	}

	public void Initialize( int item_no )
	{
		// No match, such as item_no 0, clears the title, the text and both viewers and leaves an
		// empty preview mode.
		m_element	= GlobalResources.GLOBAL_RESOURCES.itemData.find( item_no );
		if ( m_element == null )
		{
			m_pet_viewer.DestroyModel();
			m_avatar_viewer.PreviewEnd();
			m_title_label.text	= string.Empty;
			m_states_desc_panel.DescText	= string.Empty;
			ShowPreviewWindow();
			return;
		}
		// The furniture path is fully synchronous, and both mode buttons stay usable.
		if ( m_element.isFurniture )
		{
			SetFurniture( m_element );
			this.preview_button.SetActive(true);
			this.status_button.SetActive(true);
			return;
		}

		if ( m_element.isPet )
		{
			// For pets, generalValue1 is the key into the pets table; the coroutine runs up to its
			// first yield before the buttons are shown.
			PetsElement pets_element = GlobalResources.GLOBAL_RESOURCES.petsData.find( m_element.generalValue1 );
			StartCoroutine( SetPetsElement( pets_element ) );
			this.preview_button.SetActive(true);
			this.status_button.SetActive(true);
			return;
		}

		// Generic items show the mode buttons only when isPrev is set; otherwise the coroutine's
		// own choice of mode cannot be changed by the user.
		StartCoroutine( SetItemElement( m_element ) );

		if ( m_element.isPrev )
		{
			this.preview_button.SetActive(true);
			this.status_button.SetActive(true);
		}
		else
		{
			this.preview_button.SetActive(false);
			this.status_button.SetActive(false);
		}
	}

	// プレビューウィンドウ表示
	private void ShowPreviewWindow()
	{
		// モードウィンドウの表示切り替え
		m_status_mode_root.SetActive(false);
		m_preview_mode_root.SetActive(true);
		// プレビューOn
		m_model_viewer.is_enabled_preview	= true;
		m_pet_viewer.EnableModel	= true;
		m_avatar_viewer.gameObject.SetActive(true);
		// The avatar preview is started only for isPrev items, and the null check covers the empty
		// window from a failed lookup.
		if ( m_element != null && m_element.isPrev )
		{
			m_avatar_viewer.PreviewStart( m_element );
		}

		// ボタンの色制御
		m_preview_button_back.color	= BUTTON_SELECT_COLOR;
		m_preview_button_back.spriteName	= SELECT_SPRITE;
		m_status_button_back.color	= Color.white;
		m_status_button_back.spriteName		= NON_SELECT_SPRITE;
		m_dispMode	= DispMode.Viewer;
	}

	// ステータスウィンドウ表示
	private void ShowStatusWindow()
	{ 
		// モードウィンドウの表示切り替え
		m_status_mode_root.SetActive(true);
		m_preview_mode_root.SetActive(false);	
		// プレビューOff
		m_model_viewer.is_enabled_preview	= false;
		m_pet_viewer.EnableModel			= false;
		// Status mode hides the avatar viewer object; ShowPreviewWindow turns it back on.
		m_avatar_viewer.gameObject.SetActive(false);
		// ボタンの色制御
		m_preview_button_back.color	= Color.white;
		m_preview_button_back.spriteName	= NON_SELECT_SPRITE;
		m_status_button_back.color	= BUTTON_SELECT_COLOR;
		m_status_button_back.spriteName		= SELECT_SPRITE;
		m_dispMode	= DispMode.Status;
    }
	
	private void SetFurniture( ItemElement element )
	{
		// マイルームの表示設定を取得
		int myroom_side	= 2;
		ConstElement const_element	= GlobalResources.GLOBAL_RESOURCES.constData.Find( "ACShopPreviewMyRoomSize" );
		if ( const_element != null ) 
		{
			int.TryParse( const_element.value[0], out myroom_side );
		}
		
		// A single info object supplies both the preview starter and the status text, so the two
		// modes describe the same furniture entry.
		MyRoomFurnitureStatusPreveiwInfo preview_info	= new MyRoomFurnitureStatusPreveiwInfo( element.generalValue1, myroom_side );	
		// プレビュー準備
		m_model_viewer.PreviewStart( preview_info.preview_starter );
		// ステータス設定
		m_states_desc_panel.DescText	= preview_info.status_text;
		m_title_label.text	= element.jpName;
		// Viewer表示
		ShowPreviewWindow();
	}

	private IEnumerator SetItemElement( ItemElement element )
	{
		// The connect dialog stays up across the yields and is removed only at the end of this
		// coroutine.
		CommonUtilBase.CreateConnectDialog();

		m_title_label.text	= element.jpName;
		if ( element.isEquipUniqueInfo )
		{
			// Items with equip-unique info get the table string and then itemLv appended to the
			// name, for example name followed by that string and 5.
			m_title_label.text	+= StringTable.GetStringTable( (StringTable.TableData)4052 ) + element.itemLv;
		}
	
		// Waits for the description first. Avatar weapons and armor then open in preview mode and
		// everything else in status mode.
		yield return SetStatusText( element );

		if ( element.isAvatarWeapon || element.isAvatarArmor )
		{
			ShowPreviewWindow();
		}
		else
		{
			ShowStatusWindow();
		}
		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator SetPetsElement( PetsElement element )
	{
		CommonUtilBase.CreateConnectDialog();
		
		// The title is built the same way as an equip item's, with the pet rank in place of the
		// item level.
		m_title_label.text	= element.pet_name + StringTable.GetStringTable( (StringTable.TableData)4052 ) + element.rank;
		// ペットプレビュー生成
		yield return m_pet_viewer.InitTask( element );
		// Viewer表示
		ShowPreviewWindow();
		
		// The preview is shown before the stats arrive, so the model is visible while the text is
		// still loading.
		yield return SetStatusText( element );

		CommonUtilBase.DeleteConnectDialog();
	}

	private IEnumerator SetStatusText( ItemElement element )
	{	
		// A temporary Bag holding only itemNo and uneven_reduce 1 lets
		// ItemDescription.SetDescription format the text. The callback writes the result straight
		// into the panel.
		InventoryListResponsePacket.Bag bag	= new InventoryListResponsePacket.Bag();
		bag.itemNo	= element.itemNo;
		bag.uneven_reduce = 1;
		yield return ItemDescription.SetDescription(bag, 0, ( ItemDescription.ItemDescInfo dec ) => { m_states_desc_panel.DescText	= dec.desc; }, false, false, true);
	}

	private IEnumerator SetStatusText( PetsElement element )
	{
		string str	= string.Empty;
		// ステータス設定
		yield return CommonApi.PetGetStatusEffectStart( (PetGetStatusEffectResponse.Info? info ) => 
		{
			// A null info adds no stat lines, so the text becomes a blank line followed by
			// pet_desc.
			if ( info != null )
			{
				// Only nonzero bonuses produce a line. With add_hp 10 and the rest 0, the text is
				// the table label, ":10", a newline, an empty line and then pet_desc.
				if ( info.Value.add_hp  != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1300 ) + ":{0}\n", info.Value.add_hp );
				if ( info.Value.add_sp  != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1301 ) + ":{0}\n", info.Value.add_sp );
				if ( info.Value.add_str != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1275 ) + ":{0}\n", info.Value.add_str );
				if ( info.Value.add_vit != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1277 ) + ":{0}\n", info.Value.add_vit );
				if ( info.Value.add_int != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1276 ) + ":{0}\n", info.Value.add_int );
				if ( info.Value.add_men != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1278 ) + ":{0}\n", info.Value.add_men );
				if ( info.Value.add_dex != 0 ) str	+= string.Format( StringTable.GetStringTable( (StringTable.TableData)1279 ) + ":{0}\n", info.Value.add_dex );
			}
		}, element.pet_no, 1);
		// Runs after the yield, so it appends to whatever the callback has put into str by then.
		str		+= "\n";
		str		+= element.pet_desc;
		m_states_desc_panel.DescText	= str;
	}
	#endregion
	#region override function
	public override void OnChildClick( GameObject component )
	{
		Collider collider		= component.gameObject.GetComponent<Collider>();
		ButtonCommandComponent command	= component.GetComponent<ButtonCommandComponent>();
    	// The command runs only if the clicked object has an enabled collider and a
    	// ButtonCommandComponent.
    	if ( collider != null && 
    		 collider.enabled == true &&
    		 command != null )
		{
        	command.Execute();
    	}
	}

	public override void OnBackKey()
	{
		// 戻るボタンを疑似的に押したようにする
		this.OnChildClick( m_close_button_label.transform.parent.gameObject );
	}

	// 閉じるボタンが押された時
	private void ClickCloseButton()
	{
		// ウィンドウの表示を切る
		this.gameObject.SetActive( false );
	}
    /// <summary>フォーカスコンポーネント生成</summary>
    public void SetFocus()
    {
        //フォーカスさせるオブジェクトを作成
        UIFocusableComponent focus_copmonent = UIFocusableComponent.CreateAndSetFocus(GetFocusObjects(), UIFocusableComponent.OperationMode.CYCLIC, this.gameObject);
        //イニシャルフォーカスオブジェクトをセット
        focus_copmonent.SelectObject(m_close_button_label.transform.parent.gameObject, false);
    }
    //フォーカスオブジェクトをカスタマイズしたい場合はこちらをオーバーライド
    public virtual GameObject[] GetFocusObjects()
    {
        // The cyclic focus order is preview button, status button, the panel's own focus objects,
        // then close button.
        List<GameObject> focus_objects = new List<GameObject>(new GameObject[] { this.preview_button, this.status_button });
        focus_objects.AddRange(m_states_desc_panel.GetFocusObjList().ToArray());
        focus_objects.Add(m_close_button_label.transform.parent.gameObject);
        return focus_objects.ToArray();
    }

	// プレビュー表示に切り替え
	private void CheckToExecShowPreview()
	{
		// Skips the switch when the mode is already shown, so repeated presses don't restart the
		// avatar preview.
		if( m_dispMode == DispMode.Viewer ) return;
		ShowPreviewWindow();
	}

	// ステータス表示に切り替え
	private void CheckToExecShowStatus()
	{
		if( m_dispMode == DispMode.Status ) return;
		ShowStatusWindow();
	}

	// Viewer
	private void OnEnable()
	{
		// The avatar viewer object follows the window's enabled state.
		m_avatar_viewer.gameObject.SetActive(true);
	}
	
	private void OnDisable()
	{
		m_avatar_viewer.gameObject.SetActive(false);
	}
	
	private void OnDestroy()
	{
		// The avatar viewer is activated and then destroyed explicitly as part of this window's
		// teardown.
		m_avatar_viewer.gameObject.SetActive(true);
		UnityEngine.Object.Destroy( m_avatar_viewer.gameObject );
	}
	#endregion
	#region Classe,enum
	private enum DispMode
	{
		/// <summary>
		/// Holds only until the first call to ShowPreviewWindow or ShowStatusWindow, so neither
		/// mode button is skipped before then.
		/// </summary>
		None,
		Viewer,
		Status,
	}
	#endregion
}
