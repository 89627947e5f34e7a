/*
 * Makes the room-editing windows by their WindowType number under this object, hands each window
 * this factory so its buttons can switch windows, and shows the common yes/no and OK dialogs.
 * The Create methods load the guild room's prefabs; a room of another kind overrides them and
 * CreateWindow for the windows it builds differently. For the guild room the furniture button
 * lists the guild's garage, and publishing (through ui_client's managers) goes back to the room.
 */
using System;
using UnityEngine;

namespace GuildRoomEdit
{
	public class WindowFactory : MonoBehaviour, IWindowFactory
	{
		/// <summary>The guild room's editing client, whose managers the guild room's windows work through.</summary>
		public UIClient ui_client;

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
