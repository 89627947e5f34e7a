/*
 * The root of the guild room housing screens, opened by the guild room's housing keeper (an NPC):
 * the window factory of the housing flow. It makes the managers the windows work through, opens the
 * housing window, and makes each window a button asks for by its number (the housing window's
 * buttons name UiWindowNameEnum values, the others WindowType or StateManager values); the window
 * shown before is closed. Furniture is made in a production frame of the house: a finished frame's
 * furniture is taken to the garage, an empty frame is held (locked) while a category is chosen and
 * made from the guild's materials, and a frame not yet opened is opened. The facility button walks
 * the rental frames: a rented facility is entered, an empty frame rented, and a new section opened.
 * Closing the housing window ends the screens.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GuildRoom
{
	public class UIClient : MonoBehaviour, IWindowFactory
	{
		public const string kResourcePath = "ui/GuildRoom/UIClient";

		// texts of the factory's dialogs (their titles say what is asked or what happened)
		const int kTextCreateConfirm = 70001;	// "Make a {0}? (stone {1}, wood {2})"
		const int kTextCreateStarted = 70002;	// "Making: ready in {0}"
		const int kTextCreateFailed = 70003;	// "Not enough materials"
		const int kTextNoFrame = 70004;			// "Every frame is busy"
		const int kTextFrameOpen = 70005;		// "Open a new frame for {0} GP?"
		const int kTextFrameOpened = 70006;		// "The frame is open"
		const int kTextRefused = 70007;			// "Only the guild master may do this"
		const int kTextRentalConfirm = 70008;	// "Rent the {0} for {1} days ({2} GP of the guild's {3})?"
		const int kTextRented = 70009;			// "The {0} is rented"
		const int kTextEnterFacility = 70010;	// "Go to the {0}?"
		const int kTextSectionOpen = 70011;		// "Open a new section?"
		const int kTextSectionOpened = 70012;	// "The section is open"
		const int kTextShortage = 70013;		// "The guild's points do not pay for it"
		const int kTextSaleConfirm = 70046;		// "Sell the {0} for {1} G?"
		const int kTextSold = 70047;			// "The {0} was sold"
		const int kTextNothingToSell = 70048;	// "Nothing in the garage to sell"
		const int kTextNotSold = 70049;			// "Not sold"

		IHousingStatusManager m_housing_status_manager = new HousingStatusManager();
		IMaterialIteamManager m_material_manager;
		ISelectProductionSituationManager m_select_frame_manager = new SelectProductionSituationManager();
		ISlotLockManager m_slot_lock_manager = new SlotLockManager();
		FurnitureCreateManager m_create_manager = new FurnitureCreateManager();
		IFurnitureCreateCategoryManager m_category_manager = new FurnitureCreateCategoryManager();
		IFurnitureTakeManager m_take_manager = new FurnitureTakeManager();
		IFrameExtensionManager m_frame_extension_manager;
		IGarageFurnitureManager m_garage_manager = new GarageFurnitureManager();
		IFurnitureSaleManager m_sale_manager = new FurnitureSaleManager();
		IGuildDataManager m_guild_data_manager = new GuildDataManager();
		IFacilityFrameManager m_facility_frame_manager = new FacilityFrameManager();
		ICanRentalFacilityManager m_can_rental_manager = new CanRentalFacilityManager();
		IRentalManager m_rental_manager = new RentalManager();
		ISelectFacilityManager m_select_facility_manager = new SelectFacilityManager();
		IGoFacilityManager m_go_facility_manager;
		IGoLayoutMapManager m_go_layout_map_manager = new GoLayoutMapManager();

		/// <summary>The window shown now; the next one closes it.</summary>
		GameObject m_window;

		/// <summary>Opens the housing screens and waits until they are closed.</summary>
		public static IEnumerator Run()
		{
			UIClient client = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, kResourcePath ).GetComponent<UIClient>();
			yield return new WaitWhile( () => client != null );
		}

		void Awake()
		{
			m_material_manager = new MaterialItemManager( this );
			m_slot_lock_manager.select_frame_manager = m_select_frame_manager;
			m_create_manager.select_frame_manager = m_select_frame_manager;
			m_take_manager.select_frame_manager = m_select_frame_manager;
			m_go_facility_manager = new GoFacilityManager( m_select_facility_manager );
			m_frame_extension_manager = new FrameExtensionManager( m_select_frame_manager );
		}

		void Start()
		{
			CreateWindow( ( int )WindowType.kHousing );
		}

		public void CreateWindow( int window_type )
		{
			if( m_window != null )
			{
				Destroy( m_window );
			}
			switch( window_type )
			{
				case ( int )StateManager.StateName.MAIN_MENU:
				case ( int )WindowType.kHousing:
					CreateHousingWindow();
					break;
				case ( int )UiWindowNameEnum.MaterialSelectWindow:
					StartCoroutine( FrameTask() );
					break;
				case ( int )WindowType.kCreateComfirmation:
					CreateConfirmation();
					break;
				case ( int )UiWindowNameEnum.WarehouseWindow:
					CreateWarehouseWindow();
					break;
				case ( int )UiWindowNameEnum.MaterialSaleWindow:
					StartCoroutine( SaleTask() );
					break;
				case ( int )UiWindowNameEnum.FurnitureChangeWindow:
					m_go_layout_map_manager.GoLayoutMap( result => Destroy( gameObject ) );
					break;
				case ( int )UiWindowNameEnum.FacilityListWindow:
					StartCoroutine( FacilityTask() );
					break;
			}
		}

		string Text( int no, params object[] args )
		{
			return string.Format( StringTable.GetStringTable( no ), args );
		}

		/// <summary>The text that tells the server's answer: success, too few guild points, or refused.</summary>
		static int Answer( ServerApiResult result, int success )
		{
			return result == ServerApiResult.SUCCESS ? success : result == ServerApiResult.SHORTAGE ? kTextShortage : kTextRefused;
		}

		void Ok( string title, Action next = null )
		{
			OKWindowWithMultiMessage.Create( next ?? ( () => CreateWindow( ( int )WindowType.kHousing ) ), title, string.Empty );
		}

		/// <summary>Asks title; dst gets the answer.</summary>
		void YesNo( string title, Action<bool> dst )
		{
			YesNoWindowWithMultiMessage.Create( dst, title, string.Empty,
				StringTable.GetStringTable( StringTable.TableData.kWord_Yes ), StringTable.GetStringTable( StringTable.TableData.kWord_No ) );
		}

		void CreateHousingWindow()
		{
			HousingWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, HousingWindow.kResourcePath ).GetComponent<HousingWindow>();
			m_window = window.gameObject;
			window.SetWindowFactory( this );
			window.SetHelpBookElement();
			m_housing_status_manager.UpdateHousingStatus( () =>
			{
				if( window == null ){ return; }
				window.SetHousinglevel( m_housing_status_manager.status.level );
				window.SetStoneMax( m_housing_status_manager.status.stone_max );
				window.SetWoodMax( m_housing_status_manager.status.wood_max );
				m_material_manager.UpdateMaterialInfo( () =>
				{
					if( window == null ){ return; }
					window.SetMaterialAmount( m_material_manager.material_info.stone_amount, m_material_manager.material_info.wood_amount );
				} );
			} );
		}

		void CreateWarehouseWindow()
		{
			FurnitureListWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoom/FurnitureListWindow" ).GetComponent<FurnitureListWindow>();
			m_window = window.gameObject;
			window.SetWindowFactory( this );
			window.left_title_label_text = StringTable.GetStringTable( StringTable.TableData.rumLobbyMaterialWarehouse );
			window.back_button_label_text = StringTable.GetStringTable( StringTable.TableData.globalNameBack );
			m_garage_manager.UpdateFurniture( () =>
			{
				if( window == null ){ return; }
				window.SetFurnitures( Array.ConvertAll( m_garage_manager.furnitures, furniture => new FurnitureBar.BarMetaData { furniture = furniture } ) );
			} );
		}

		/// <summary>The sale button: the garage's furniture is listed, and a picked one sold for its item's sell price
		/// when the player says so; with an empty garage there is nothing to sell.</summary>
		IEnumerator SaleTask()
		{
			yield return m_garage_manager.UpdateFurniture( () => {} );
			if( m_garage_manager.furnitures.Length == 0 )
			{
				Ok( Text( kTextNothingToSell ) );
				yield break;
			}
			FurnitureListWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoom/FurnitureListWindow" ).GetComponent<FurnitureListWindow>();
			m_window = window.gameObject;
			window.SetWindowFactory( this );
			window.left_title_label_text = StringTable.GetStringTable( StringTable.TableData.rumLobbyMaterialSale );
			window.back_button_label_text = StringTable.GetStringTable( StringTable.TableData.globalNameBack );
			window.SetFurnitures( Array.ConvertAll( m_garage_manager.furnitures, furniture => new FurnitureBar.BarMetaData { furniture = furniture } ) );
			window.furniture_select_action = furniture =>
			{
				string name = furniture.item_element != null ? furniture.item_element.jpName : furniture.id.ToString();
				YesNo( Text( kTextSaleConfirm, name, furniture.item_element != null ? furniture.item_element.sellPrice : 0 ), yes =>
				{
					if( !yes ){ return; }
					m_sale_manager.furnitures = new Furniture[] { furniture };
					m_sale_manager.Sell( result => Ok( result == ServerApiResult.SUCCESS ? Text( kTextSold, name ) : Text( kTextNotSold ) ) );
				} );
			};
		}

		/// <summary>The create button: a finished frame's furniture is taken, else an empty frame is used, else a
		/// frame that is not open yet is opened.</summary>
		IEnumerator FrameTask()
		{
			GuildRoomHouseSlotInfo[] slots = new GuildRoomHouseSlotInfo[0];
			yield return CommonApi.GuildRoomHouseSlotInfoGet( infos => slots = infos );
			GuildRoomHouseSlotInfo finished = Array.Find( slots, slot => slot.state == GuildRoomHouseSloteState.COMPLETED );
			GuildRoomHouseSlotInfo empty = Array.Find( slots, slot => slot.state == GuildRoomHouseSloteState.EMPTY );
			GuildRoomHouseSlotInfo locked = Array.Find( slots, slot => slot.state == GuildRoomHouseSloteState.LOCKED );
			if( finished != null )
			{
				Select( finished );
				yield return m_take_manager.Take( () =>
				{
					CreateCompliteWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, CreateCompliteWindow.kResourcePath ).GetComponent<CreateCompliteWindow>();
					m_window = window.gameObject;
					window.SetWindowFactory( this );
					window.SetFurniture( finished.recipe_no );
				} );
			}
			else if( empty != null )
			{
				Select( empty );
				m_slot_lock_manager.LockStart( is_lock =>
				{
					if( is_lock ){ CreateCategorySelectWindow(); }
					else{ Ok( Text( kTextNoFrame ) ); }
				} );
			}
			else if( locked != null )
			{
				Select( locked );
				YesNo( Text( kTextFrameOpen, m_frame_extension_manager.GetNeedGP() ), yes =>
				{
					if( !yes ){ CreateWindow( ( int )WindowType.kHousing ); return; }
					m_frame_extension_manager.FrameExtension( result => Ok( Text( Answer( result, kTextFrameOpened ) ) ) );
				} );
			}
			else
			{
				Ok( Text( kTextNoFrame ) );
			}
		}

		void Select( GuildRoomHouseSlotInfo slot )
		{
			m_select_frame_manager.situation = new ProductionSituation
			{
				frame_index = slot.slot_index,
				recipe_id = slot.recipe_no,
				finish_time = DateTime.Now + new TimeSpan( 0, 0, slot.left_time ),
				is_open = slot.state != GuildRoomHouseSloteState.LOCKED,
			};
		}

		/// <summary>The category of the furniture to make; cancelling lets the held frame go.</summary>
		void CreateCategorySelectWindow()
		{
			m_category_manager.UpdateCategories( () =>
			{
				CategorySelectWindow window = CategorySelectWindow.Create();
				m_create_manager.furniture_category = 0;
				window.SetSelectCategoryManager( m_create_manager );
				window.SetCategories( m_category_manager.categories );
				window.callback = () =>
				{
					if( m_create_manager.furniture_category != 0 ){ CreateMaterialSelectWindow(); }
					else{ m_slot_lock_manager.LockRelease( () => CreateWindow( ( int )WindowType.kHousing ) ); }
				};
			} );
		}

		/// <summary>The materials the chosen category takes; its buttons let the held frame go before they go on.</summary>
		void CreateMaterialSelectWindow()
		{
			LockReleaseMaterialSelectWindow window = CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, LockReleaseMaterialSelectWindow.kResourcePath ).GetComponent<LockReleaseMaterialSelectWindow>();
			m_window = window.gameObject;
			window.SetSlotLockManager( m_slot_lock_manager );
			window.GetComponentInChildren<FurnitureCreateUI>().SetWindowFactory( this );
		}

		void CreateConfirmation()
		{
			GuildRoomHouseCategoryElement category = m_create_manager.category_element;
			YesNo( Text( kTextCreateConfirm, category.name, category.stone, category.wood ), yes =>
			{
				if( !yes ){ CreateWindow( ( int )WindowType.kHousing ); return; }
				m_create_manager.CreateStart( ( result, time ) =>
				{
					Ok( result == ServerApiResult.SUCCESS ? Text( kTextCreateStarted, CommonApi.GetRestTimeText( time, false ) ) : Text( kTextCreateFailed ) );
				} );
			} );
		}

		/// <summary>The facility button: each rented facility may be entered, an empty frame rented, and a new
		/// section opened, asked one after another.</summary>
		IEnumerator FacilityTask()
		{
			FacilityRentalInfo[] frames = new FacilityRentalInfo[0];
			Facility[] can_rental = new Facility[0];
			yield return m_facility_frame_manager.GetFacilityFrameInfo( infos => frames = infos );
			yield return m_can_rental_manager.GetCanRentalFacility( facilities => can_rental = facilities );
			long gp = 0;
			yield return m_guild_data_manager.GetGuildInfo( info => gp = info.gp );
			foreach( FacilityRentalInfo frame in frames )
			{
				GuildRoomFacilityElement element = frame.facility.facility_element;
				if( frame.is_empty || element == null ){ continue; }
				bool? enter = null;
				YesNo( Text( kTextEnterFacility, element.name ), yes => enter = yes );
				yield return new WaitUntil( () => enter.HasValue );
				if( enter.Value )
				{
					m_select_facility_manager.select_facility = frame.facility;
					m_select_facility_manager.frame_index = frame.frame_index;
					m_go_facility_manager.GoFacility();
					Destroy( gameObject );
					yield break;
				}
			}
			FacilityRentalInfo empty = Array.Find( frames, frame => frame.is_empty );
			if( empty != null && can_rental.Length > 0 && can_rental[ 0 ].facility_element != null )
			{
				GuildRoomFacilityElement element = can_rental[ 0 ].facility_element;
				int days = element.min_rental_day;
				bool? rent = null;
				YesNo( Text( kTextRentalConfirm, element.name, days, CommonApi.CalculateGuildFacilityRentalGP( element.cost, days ), gp ), yes => rent = yes );
				yield return new WaitUntil( () => rent.HasValue );
				if( rent.Value )
				{
					m_rental_manager.id = can_rental[ 0 ].id;
					m_rental_manager.frame_index = empty.frame_index;
					m_rental_manager.day = days;
					m_rental_manager.is_new_rental = true;
					m_rental_manager.Rental( result => Ok( Text( Answer( result, kTextRented ), element.name ) ) );
					yield break;
				}
			}
			else if( empty == null )
			{
				bool? open = null;
				YesNo( Text( kTextSectionOpen ), yes => open = yes );
				yield return new WaitUntil( () => open.HasValue );
				if( open.Value )
				{
					CommonApi.GuildRoomRentalSectionOpen( result => Ok( Text( result == ServerApiResult.SUCCESS ? kTextSectionOpened : kTextRefused ) ), frames.Length );
					yield break;
				}
			}
			CreateWindow( ( int )WindowType.kHousing );
		}
	}
}
