/*
 * Shows the evolution screen for one pet. Create instantiates the prefab, and Init stores the pet
 * and a result callback, then starts a coroutine that loads bag items, garage items and the
 * player's money from the server. From these it lists each required item in white or red next to
 * the owned count. The evolve button is enabled only when the pet has reached its maximum level
 * and no item is short. On a successful evolve a status window replaces this one and the caller
 * gets OK once it is dismissed, while Back reports BACK and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PetEvolutionWindow : UiPanelControl {
	[SerializeField]
	private UILabel m_TitleLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;
	[SerializeField]
	private UILabel m_EvoPetTextLabel;
	[SerializeField]
	private UILabel m_NeedItemTextLabel;
	[SerializeField]
	private UILabel m_CostTextLabel;
	[SerializeField]
	private UILabel m_CostLabel;
	[SerializeField]
	private UILabel m_MoneyTextLabel;
	[SerializeField]
	private UILabel m_MoneyLabel;
	[SerializeField]
	private UILabel m_ItemNumLabel;
	[SerializeField]
	private GameObject m_EvoButtonObj;
	[SerializeField]
	private UISprite m_EvoButtonBack;
	[SerializeField]
	private PetBar m_EvoPetBar;
	[SerializeField]
	private PetStatusWindow m_StatusWindow;
	[SerializeField]
	private ItemDescPanel m_NeedItemDescPanel;

	// データ
	private PetData m_SelectPetData;
	private PetsElement m_SelectPetEle;
	/// <summary>
	/// Bag and garage contents from Init; GetPossessionNum reads both, so it must not run before
	/// both requests have returned.
	/// </summary>
	private InventoryListResponsePacket.Bag[] m_ItemBags;
	private InventoryListResponsePacket.Bag[] m_GarageItems;
	/// <summary>
	/// Caller callback. It receives OK after a successful evolution is acknowledged, or BACK when
	/// the player leaves, and it is always invoked before the window is destroyed.
	/// </summary>
	private System.Action<GameConstants.WindowResult> m_Result;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Guards OnClickTask so that a second tap during a pending request is ignored.
	/// </summary>
	private bool m_IsClick;
	/// <summary>
	/// Grey applied to the evolve button and the status OK label when evolution is blocked.
	/// </summary>
	private readonly Color32 BUTTON_OFF_COLOR = new Color32( 121, 121, 121, 255 );

	public static PetEvolutionWindow Create( System.Action<GameConstants.WindowResult> result, PetData data, PetsElement ele ) {
		var panel = CommonApi.CreateUi( "UI Root (2D)", "ui/PetWindow/PetEvolutionWindow" );
		var window = panel.GetComponent<PetEvolutionWindow>();
		window.Init( result, data, ele );
		return window;
	}

	private void Init( System.Action<GameConstants.WindowResult> result, PetData data, PetsElement ele ) {
		m_Result = result;
		m_SelectPetData = data;
		m_SelectPetEle = ele;
		m_EvoPetBar.PetData = data;
		// The cost label is filled right away from the pet element, before any server data
		// arrives.
		m_CostLabel.text = string.Format( "{0}G", m_SelectPetEle.evo_cost );
		StartCoroutine( Init() );
	}

	// 初期化
	private IEnumerator Init() {
		//アイテムリスト取得
		CommonApi.CreateConnectDialog();
		yield return CommonApi.GetInventoryItemListStart( ( resPacket ) => {
			m_ItemBags = resPacket.inBag;
		} );
		yield return CommonApi.ListupGarageStart( ( bags, capacity ) => {
			m_GarageItems = bags;
		} );
		yield return CommonApi.GetCharaStatusStart( ( resPacket ) => {
			m_MoneyLabel.text = string.Format( "{0}G", resPacket.inHaveMoney );
		} );

		bool isShortage = false;
		foreach( PetsElement.PetEvoItemInfo info in m_SelectPetEle.evo_items ) {
			// Entries with no item number or a zero count are skipped, as are item numbers missing
			// from item data.
			if( info.evo_item_no <= 0 || info.need_cnt <= 0 ) { continue; }
			var item = GlobalResources.GLOBAL_RESOURCES.itemData.find( info.evo_item_no );
			if( item == null ) { continue; }
			// Line count of the description before this item is appended, taken from the label's
			// relative height.
			var linecount= Mathf.FloorToInt( m_NeedItemDescPanel.Desc.relativeSize.y );
			if( GetPossessionNum( item.itemNo ) >= info.need_cnt ) {
				m_NeedItemDescPanel.Desc.text += "[FFFFFF]" + item.jpName + " x " + info.need_cnt + "\n";
				m_ItemNumLabel.text += "[FFFFFF]" + GetPossessionNum( item.itemNo ) + "\n";
			}
			else {
				m_NeedItemDescPanel.Desc.text += "[FF0000]" + item.jpName + " x " + info.need_cnt + "\n";
				m_ItemNumLabel.text += "[FF0000]" + GetPossessionNum( item.itemNo ) + "\n";
				isShortage = true;
			}
			// If the item name wrapped, the count column gets extra newlines to stay level. A name
			// that takes 3 lines gives addLine 3, and since its own trailing newline supplies one,
			// 2 more are added. A single added line needs no padding.
			var addLine = Mathf.FloorToInt( m_NeedItemDescPanel.Desc.relativeSize.y ) - linecount;
			if( addLine >= 2 ) {
				for(int i = 0; i<addLine - 1; ++i ) {
					m_ItemNumLabel.text += "\n";
				}
			}
		}

		// Level is checked before items, so a pet below max_lv shows the level message even when
		// items are also short. Disabling the collider stops the button from taking taps.
		if( m_SelectPetData.st_lv < m_SelectPetEle.max_lv ) {
			m_StatusWindow.TextLabel.text = "[FF0000]" + StringTable.GetStringTable( StringTable.TableData.PET_4000 );
			m_EvoButtonObj.GetComponent<Collider>().enabled = false;
			m_EvoButtonBack.color = BUTTON_OFF_COLOR;
			m_StatusWindow.OkButtonLabel.color = BUTTON_OFF_COLOR;
		}
		else if( isShortage == true ) {
			m_StatusWindow.TextLabel.text = "[FF0000]" + StringTable.GetStringTable( StringTable.TableData.PET_4002 );
			m_EvoButtonObj.GetComponent<Collider>().enabled = false;
			m_EvoButtonBack.color = BUTTON_OFF_COLOR;
			m_StatusWindow.OkButtonLabel.color = BUTTON_OFF_COLOR;
		}

		else {
			m_StatusWindow.TextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3999 );
			m_EvoButtonObj.GetComponent<Collider>().enabled = true;
			m_EvoButtonBack.color = Color.white;
			m_StatusWindow.OkButtonLabel.color = Color.white;
		}
		// The status window's own callback is a no-op here; the connecting dialog stays up until
		// its Init finishes.
		yield return m_StatusWindow.Init( ( string res ) => {}, m_SelectPetData, m_SelectPetEle );
		CommonApi.DeleteConnectDialog();
	}
		
	// 初期化
	protected override void Awake() {
		for( int i = 0; i < transform.childCount; ++i ) {
			AddRedirectComponentToChild( transform.GetChild( i ).gameObject );
		}

		//入力の委譲
		inputEvent += () => {
			BackEvent();
		};
		
		// テキスト設定
		m_TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3993 );
		m_BackButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_1 );
		m_EvoPetTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3994 );
		m_NeedItemTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3995 );
		m_CostTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3996 );
		m_MoneyTextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3997 );
		m_StatusWindow.TitleLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_3998 );
		m_StatusWindow.OkButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.TUTORIAL_PET_3987 );
		m_IsClick = false;
		
		// フォーカス設定
		SetFocus();
	}

	/// <summary>
	/// Adds the count of the first unlocked matching stack in the bag and of the first one in the
	/// garage; locked stacks are never counted. With 3 in the bag and 2 in the garage, the result
	/// is 5.
	/// </summary>
	private int GetPossessionNum( int item_no ) {
		int count = 0;
		foreach( var it_item in m_ItemBags ) {
			if( it_item.itemNo == item_no && it_item.locked == false ) {
				count += it_item.itemCount;
				break;
			}
		}

		foreach( var it_item in m_GarageItems ) {
			if( it_item.itemNo == item_no && it_item.locked == false ) {
				count += it_item.itemCount;
				break;
			}
		}

		return count;
	}

	// ウィンドウタップ時のイベント
	public override void OnChildClick( GameObject component ) {
		StartCoroutine( OnClickTask( component ) );
	}

	/// <summary>
	/// m_IsClick is cleared once the evolve request's coroutine returns, which is before the player
	/// dismisses the success window.
	/// </summary>
	private IEnumerator OnClickTask( GameObject component ) {
		if( m_IsClick == false ) {
			m_IsClick = true;
			switch( component.name ) {
			case "EvolutionButton":
				CommonApi.CreateConnectDialog();
				// The connecting dialog is removed at the start of the callback, before any
				// follow-up window opens.
				yield return CommonApi.PetEvolveStart( ( result ) => {
					CommonApi.DeleteConnectDialog();
					if( result == ServerApiResult.UPDATE_SUCCESS ) {
						PetStatusWindow state = null;
						state = PetStatusWindow.Create( ( string arg ) => {
							if( arg == "OkButton" ) {
								// When OK is tapped and this pet is out in the field with the
								// field player, the field pet controller is reinitialized with the
								// new element and PetChangeTakingStart is called with an empty
								// callback.
								if( state.SelectPetEle != null && m_SelectPetData.taking_mode != 0 && m_SelectPetData.taking_character_no == PlayerController.inst.fieldPlayer.playerNo ) {
									PlayerController.inst.PetCtrl.Init( PlayerController.inst, state.SelectPetEle );
									CommonApi.PetChangeTakingStart( ( res ) => {
									} , m_SelectPetData.pet_uid, true);
								}
								// Reports OK, then destroys both the status window and this
								// deactivated evolution window.
								m_Result( GameConstants.WindowResult.OK );
								Destroy( state.gameObject );
								Destroy( gameObject );
							}
						} );
						state.OkButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.COMMON_10 );
						state.TextLabel.text = StringTable.GetStringTable( StringTable.TableData.PET_4001 );
						// The Cancel and feed buttons are hidden, so the OK button is moved to the
						// horizontal center.
						state.OkButtonLabel.transform.parent.SetLocalPosX( 0 );
						state.CancelButtonLabel.transform.parent.gameObject.SetActive( false );
						state.ToFeedButtonObj.SetActive( false );
						state.SetFocus();
						state.GetPetInfo( m_SelectPetData.pet_uid );
						EffectManager.inst.StartEvolvedEffect();
						// This window is only deactivated, so it stays alive for the OK callback
						// above to use and destroy.
						gameObject.SetActive( false );
					}
					else if( result == ServerApiResult.SHORTAGE ) {
						var infoDialog = OkWindowExec.Create( ( res ) => {}, StringTable.GetStringTable( StringTable.TableData.PET_3035 ), StringTable.GetStringTable( StringTable.TableData.TUTORIAL_PET_3767 ) );
					}
					else {
						var infoDialog = OkWindowExec.Create( ( res ) => {}, StringTable.GetStringTable( StringTable.TableData.PET_3035 ), StringTable.GetStringTable( StringTable.TableData.PET_3036 ) );
					}
				}, m_SelectPetData.pet_uid );
				break;
			case "BackButton":
				m_Result( GameConstants.WindowResult.BACK );
				Destroy( gameObject );
				break;
			default:
				break;
			}
			m_IsClick = false;
		}
	}

	// Androidの戻るボタン時のイベント
	public override void OnBackKey() {
		// Back is ignored while an overlay panel exists.
		if( OverlayUiPanelControl.isExist == true ) {
			return;
		}
		m_Result( GameConstants.WindowResult.BACK );
		Destroy( gameObject );
	}

	// フォーカス設定
	private void SetFocus() {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus( GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.HORIZON, this.gameObject );
		// Cancel moves focus to the back button rather than leaving the window.
		m_FocusCom.onCancelKeyAction = () => {
			m_FocusCom.SelectObject( m_BackButtonLabel.transform.parent.gameObject, false );
		};
	}

	/// <summary>
	/// Focus order is the required item panel, then the back button, then the status window's
	/// items.
	/// </summary>
	private List<GameObject> GetFocusObjList() {
		List<GameObject> list = new List<GameObject>();
		list.AddRange( m_NeedItemDescPanel.GetFocusObjList() );
		list.Add( m_BackButtonLabel.transform.parent.gameObject );
		list.AddRange( m_StatusWindow.GetFocusObjList() );
		return list;
	}
}
