/*
 * Makes the room-editing windows by their WindowType number under this object, hands each window
 * this factory so its buttons can switch windows, and shows the common yes/no and OK dialogs.
 * The Create methods load the guild room's prefabs; a room of another kind overrides them and
 * CreateWindow for the windows it builds differently. For the guild room the furniture button
 * lists the guild's garage, whose furniture is placed where the player stands; a tap on a placed
 * piece opens its edit panel (FurnitureControl), which moves it to the player or puts it back in
 * the garage; publishing (through ui_client's managers) goes back to the room.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>The guild room's editing client, whose managers the guild room's windows work through.</summary>
		public UIClient ui_client;

		const int kTextPlaceConfirm = 70040;	// "Place the {0} here?"
		const int kTextPlaced = 70041;			// "The {0} is placed"
		const int kTextMoved = 70042;			// "The {0} is moved here"
		const int kTextRemoveConfirm = 70043;	// "Put the {0} back in the garage?"
		const int kTextRemoved = 70044;			// "The {0} is back in the garage"
		const int kTextUnchanged = 70045;		// "The layout was not changed"

		/// <summary>The furniture placed in the room, whose objects a tap edits.</summary>
		GameObject m_furniture_root;

		public enum WindowType
		{
			FURNITURE_PLACEMENT_WINDOW,
			FLOOR_FURNITURE_PLACEMENT_WINDOW,
			FURNITURE_SELECT_WINDOW,
			PUBLISH_MENU_WINDOW,
			CONFIRM_PUBLISH_WINDOW,
			PUBLISH_SUCCESS_OK_WINDOW,
			PUBLISH_FAILED_OK_WINDOW,
		}

		public virtual void CreateWindow( int window_type )
		{
			switch( window_type )
			{
				case ( int )WindowType.FURNITURE_PLACEMENT_WINDOW:
					CreateFurniturePlacementWindow().SetWindowFactory( this );
					break;
				case ( int )WindowType.FLOOR_FURNITURE_PLACEMENT_WINDOW:
					CreateFloorFurniturePlacementWindow().SetWindowFactory( this );
					break;
				case ( int )WindowType.FURNITURE_SELECT_WINDOW:
					{
						SelectFurnitureWindow window = CreateSelectFurnitureWindow();
						window.SetWindowFactory( this );
						CreateGarageList( window.gameObject );
					}
					break;
				case ( int )WindowType.CONFIRM_PUBLISH_WINDOW:
					CreateYesNoWindow( result =>
					{
						if( !result ){ CreateWindow( ( int )WindowType.PUBLISH_MENU_WINDOW ); return; }
						ui_client.publish_manager.Publish( publish_result => CreateWindow( publish_result == ServerApiResult.OK
							? ( int )WindowType.PUBLISH_SUCCESS_OK_WINDOW : ( int )WindowType.PUBLISH_FAILED_OK_WINDOW ) );
					}, StringTable.GetStringTable( ( int )StringTable.TableData.kWord_Kakunin ), StringTable.GetStringTable( ( int )StringTable.TableData.kWData_DecorationRoomSave ),
					StringTable.GetStringTable( ( int )StringTable.TableData.kWData_Save ), StringTable.GetStringTable( ( int )StringTable.TableData.kWord_Cancel ) );
					break;
				case ( int )WindowType.PUBLISH_SUCCESS_OK_WINDOW:
					CreateOKWindow( () => ui_client.go_guild_room_manager.GoGuildRoom(),
						StringTable.GetStringTable( ( int )StringTable.TableData.kWData_DecorationRoomPublish ), StringTable.GetStringTable( ( int )StringTable.TableData.kWData_DecorationRoomPublishGuide ) );
					break;
				case ( int )WindowType.PUBLISH_MENU_WINDOW:
					CreatePublishMenuWindow().SetWindowFactory( this );
					break;
				case ( int )WindowType.PUBLISH_FAILED_OK_WINDOW:
					// After a failed publish the player is back at the publish menu.
					CreateOKWindow( () =>
					{
						CreateWindow( ( int )WindowType.PUBLISH_MENU_WINDOW );
					}, StringTable.GetStringTable( ( int )StringTable.TableData.kWData_DecorationRoomPublish ), string.Empty );
					break;
			}
		}

		/// <summary>The guild's garage in the select window: the furniture that may be placed.</summary>
		void CreateGarageList( GameObject select_window )
		{
			GuildRoom.FurnitureListWindow window = CommonApiBase.CreateUi( select_window, GameConstants.UI_ROOT_PATH, "ui/GuildRoom/FurnitureListWindow", false ).GetComponent<GuildRoom.FurnitureListWindow>();
			window.left_title_label_text = StringTable.GetStringTable( ( int )StringTable.TableData.kWord_Category );
			window.back_button_label_text = StringTable.GetStringTable( ( int )StringTable.TableData.kWord_Back );
			ui_client.garage_furniture_manager.UpdateFurniture( () =>
			{
				if( window == null ){ return; }
				window.SetFurnitures( Array.ConvertAll( ui_client.garage_furniture_manager.furnitures, furniture => new GuildRoom.FurnitureBar.BarMetaData { furniture = furniture } ) );
			} );
			SetPlacementAction( window, select_window );
		}

		/// <summary>A furniture picked in the list is placed where the player stands, when the player says so; the select
		/// window goes.</summary>
		protected void SetPlacementAction( GuildRoom.FurnitureListWindow window, GameObject select_window )
		{
			window.furniture_select_action = furniture => CreateYesNoWindow( result =>
			{
				if( !result ){ return; }
				Destroy( select_window );
				ChangeLayout( furniture, GuildRoomLayoutChangeType.PLACEMENT, kTextPlaced, () => CreateWindow( ( int )WindowType.FURNITURE_PLACEMENT_WINDOW ) );
			}, string.Format( StringTable.GetStringTable( kTextPlaceConfirm ), NameOf( furniture ) ), string.Empty,
			StringTable.GetStringTable( StringTable.TableData.kWord_Yes ), StringTable.GetStringTable( StringTable.TableData.kWord_No ) );
		}

		/// <summary>Shows the furniture placed in the room as objects under this factory, each of which a tap edits.</summary>
		public Coroutine ShowLayout()
		{
			return GetLayout( ( furnitures, positions, directions ) =>
			{
				if( this == null ){ return; }
				if( m_furniture_root != null ){ DestroyImmediate( m_furniture_root ); }
				m_furniture_root = new GameObject( "Furnitures" );
				m_furniture_root.transform.parent = transform;
				for( int i = 0; i < furnitures.Length; i++ )
				{
					GuildRoom.Furniture furniture = furnitures[ i ];
					GameObject placed = new GameObject( NameOf( furniture ) );
					placed.transform.parent = m_furniture_root.transform;
					placed.transform.position = positions[ i ];
					placed.transform.eulerAngles = new Vector3( 0, directions[ i ], 0 );
					placed.AddComponent<BoxCollider>();
					FurnitureObject furniture_object = placed.AddComponent<FurnitureObject>();
					furniture_object.furniture = furniture;
					furniture_object.window_factory = this;
				}
			} );
		}

		/// <summary>The edit panel of a placed piece, on a holder that its close button takes away.</summary>
		public void EditFurniture( FurnitureObject furniture_object )
		{
			GameObject holder = new GameObject( "FurnitureControl" );
			holder.transform.parent = transform;
			FurnitureControl.FurnitureButtonWindowFactory factory = holder.AddComponent<FurnitureControl.FurnitureButtonWindowFactory>();
			factory.room_window_factory = this;
			factory.furniture_object = furniture_object;
			FurnitureControl.FurnitureEditWindow window = CommonApiBase.CreateUi( holder, GameConstants.UI_ROOT_PATH, FurnitureControl.FurnitureEditWindow.kResourcePath, false ).GetComponent<FurnitureControl.FurnitureEditWindow>();
			window.SetWindowFactory( factory );
			window.SetFurniture( furniture_object );
		}

		/// <summary>Moves the piece to where the player stands, facing as the player does.</summary>
		public void MoveFurniture( FurnitureObject furniture_object )
		{
			ChangeLayout( furniture_object.furniture, GuildRoomLayoutChangeType.MOVE, kTextMoved, () => {} );
		}

		public void ConfirmRemoval( FurnitureObject furniture_object )
		{
			GuildRoom.Furniture furniture = furniture_object.furniture;
			CreateYesNoWindow( result =>
			{
				if( result ){ ChangeLayout( furniture, GuildRoomLayoutChangeType.REMOVAL, kTextRemoved, () => {} ); }
			}, string.Format( StringTable.GetStringTable( kTextRemoveConfirm ), NameOf( furniture ) ), string.Empty,
			StringTable.GetStringTable( StringTable.TableData.kWord_Yes ), StringTable.GetStringTable( StringTable.TableData.kWord_No ) );
		}

		/// <summary>Sends a layout change of the piece at the player's place, shows the layout again and tells how it went;
		/// after runs when that is read.</summary>
		void ChangeLayout( GuildRoom.Furniture furniture, GuildRoomLayoutChangeType change_type, int done_text, Action after )
		{
			Transform player = PlayerController.inst.transform;
			SendLayoutChange( result =>
			{
				if( this == null ){ return; }
				ShowLayout();
				CreateOKWindow( after, result == ServerApiResult.SUCCESS ? string.Format( StringTable.GetStringTable( done_text ), NameOf( furniture ) ) : StringTable.GetStringTable( kTextUnchanged ), string.Empty );
			}, furniture, change_type, player.position, Mathf.RoundToInt( player.eulerAngles.y ) );
		}

		/// <summary>The furniture placed in the guild room, with their positions and directions.</summary>
		protected virtual Coroutine GetLayout( Action<GuildRoom.Furniture[], Vector3[], int[]> dst )
		{
			return CommonApi.GuildRoomHouseLayoutGet( packet =>
			{
				GuildRoom.Furniture[] furnitures = new GuildRoom.Furniture[ packet.furniture_ids.Length ];
				for( int i = 0; i < furnitures.Length; i++ )
				{
					furnitures[ i ] = new GuildRoom.Furniture { id = packet.furniture_ids[ i ], uid = packet.furniture_uids[ i ] };
				}
				dst( furnitures, packet.positions, packet.directions );
			} );
		}

		protected virtual Coroutine SendLayoutChange( Action<ServerApiResult> dst, GuildRoom.Furniture furniture, GuildRoomLayoutChangeType change_type, Vector3 position, int direction )
		{
			return CommonApi.GuildRoomHouseLayoutChange( dst, furniture.uid, change_type, position, direction, 0, 0 );
		}

		static string NameOf( GuildRoom.Furniture furniture )
		{
			return furniture.furniture_element != null ? furniture.furniture_element.name : furniture.id.ToString();
		}

		protected virtual PublishMenuWindow CreatePublishMenuWindow()
		{
			return CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoomEdit/PublishMenuWindow", false ).GetComponent<PublishMenuWindow>();
		}

		protected virtual FurniturePlacementWindow CreateFurniturePlacementWindow()
		{
			return CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoomEdit/FurniturePlacementWindow", false ).GetComponent<FurniturePlacementWindow>();
		}

		protected virtual FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow()
		{
			return CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoomEdit/FloorFurniturePlacementWindow", false ).GetComponent<FloorFurniturePlacementWindow>();
		}

		protected virtual SelectFurnitureWindow CreateSelectFurnitureWindow()
		{
			return CommonApiBase.CreateUi( gameObject, GameConstants.UI_ROOT_PATH, "ui/GuildRoomEdit/SelectFurnitureWindow", false ).GetComponent<SelectFurnitureWindow>();
		}

		protected void CreateYesNoWindow( Action<bool> dst, string title_text, string message_text, string yes_text, string no_text )
		{
			YesNoWindowWithMultiMessage.Create( dst, title_text, message_text, yes_text, no_text );
		}

		protected void CreateOKWindow( Action dst, string title_text, string message_text )
		{
			OKWindowWithMultiMessage.Create( dst, title_text, message_text );
		}
	}
}
