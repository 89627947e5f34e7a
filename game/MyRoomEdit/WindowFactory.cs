/*
 * Builds the room-editing screens for a player's own room by reusing the guild room edit flow and
 * overriding only the parts that differ. CreateWindow handles the furniture selection list and the
 * publish confirmation and success dialogs itself, and passes every other window type to the base
 * class. The layout is the own room's: the furniture items of the bag are placed in it. The
 * Create overrides load this room's prefabs under this factory's object and give them
 * the room size and preview factory from the UI client. Everything here reads from the client
 * given through my_room_ui_client, so that setter must be called before any window is created.
 */
using UnityEngine;

namespace MyRoomEdit
{
  public class WindowFactory : GuildRoomEdit.WindowFactory
  {
    /// <summary>
    /// The client supplies the managers, room size id and preview factory used by every window
    /// built here. It stays null until the setter runs, and any case that touches it would throw
    /// before then.
    /// </summary>
    private UIClient m_my_room_ui_client;

    public WindowFactory() { }

    public UIClient my_room_ui_client
    {
      set
      {
        m_my_room_ui_client = value;
      }
    }

    public override void CreateWindow(int window_type)
    {
      switch (window_type)
      {
        case (int)WindowType.FURNITURE_SELECT_WINDOW:
          {

          // Unity reports a destroyed window as null, so the callbacks below check window first.
          // If the list closes before the furniture data arrives, the late callback does nothing.
          MyRoom.FurnitureListWindow window = MyRoom.FurnitureListWindow.Create();
            window.SetWindowFactory(this);
            window.SetBackButtonCommand(() =>
            {
              if (window == null)
              {
                return;
              }
              CreateWindow((int)WindowType.FURNITURE_PLACEMENT_WINDOW);
            });
            window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
            SetPlacementAction(window, window.gameObject);
            window.left_title_label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Category);
            window.back_button_label_text = StringTable.GetStringTable((int)StringTable.TableData.kWord_Back);
            m_my_room_ui_client.all_furniture_manager.UpdateFurniture(() =>
            {
              if (window == null)
              {
                return;
              }
              window.SetFurnitures(m_my_room_ui_client.all_furniture_manager.furnitures);
            });
          } break;
        case (int)WindowType.CONFIRM_PUBLISH_WINDOW:
          {
            // Yes publishes and then routes by the result: only ServerApiResult.OK opens the
            // success window, and every other result opens PUBLISH_FAILED_OK_WINDOW. No returns to
            // the publish menu.
            CreateYesNoWindow((result) =>
             {
               if (result)
               {
                 m_my_room_ui_client.publish_manager.Publish((publish_result) =>
                 {
                   int next_window = (int)WindowType.PUBLISH_FAILED_OK_WINDOW;
                   switch (publish_result)
                   {
                     case ServerApiResult.OK:
                       next_window = (int)WindowType.PUBLISH_SUCCESS_OK_WINDOW;
                       break;
                   }
                   CreateWindow(next_window);
                 });
               }
               else
               {
                 CreateWindow((int)WindowType.PUBLISH_MENU_WINDOW);
               }
             }, StringTable.GetStringTable((int)StringTable.TableData.kWord_Kakunin), StringTable.GetStringTable((int)StringTable.TableData.kWData_DecorationRoomSave), StringTable.GetStringTable((int)StringTable.TableData.kWData_Save), StringTable.GetStringTable((int)StringTable.TableData.kWord_Cancel));
          } break;

        case (int)WindowType.PUBLISH_SUCCESS_OK_WINDOW:
          {
            // Closing the success dialog sends the player on through the client's guild room
            // manager.
            CreateOKWindow(() =>
            {
              m_my_room_ui_client.go_guild_room_manager.GoGuildRoom();
            }, StringTable.GetStringTable((int)StringTable.TableData.kWData_DecorationRoomPublish), StringTable.GetStringTable((int)StringTable.TableData.kWData_DecorationRoomPublishGuide));
          } break;

        // Window types not matched above, including the publish failure and publish menu windows,
        // go to the base factory.
        default:
          base.CreateWindow(window_type);
          break;
      }
    }


    /// <summary>The furniture placed in the own room.</summary>
    protected override Coroutine GetLayout(System.Action<GuildRoom.Furniture[], Vector3[], int[]> dst)
    {
      return CommonApi.GetMyRoomLayoutInfos((result, infos) =>
      {
        infos = result == ServerApiResult.SUCCESS && infos != null ? infos : new MyRoomLayoutInfo[0];
        dst(System.Array.ConvertAll(infos, info => new GuildRoom.Furniture { id = info.ItemNo, uid = info.ItemUniqueNo }),
          System.Array.ConvertAll(infos, info => info.Position), System.Array.ConvertAll(infos, info => info.Direction));
      }, ShortCutManager.m_inst.loginCharaNo);
    }

    protected override Coroutine SendLayoutChange(System.Action<ServerApiResult> dst, GuildRoom.Furniture furniture, GuildRoomLayoutChangeType change_type, Vector3 position, int direction)
    {
      return CommonApi.ChangeMyRoomLayout(dst, (int)change_type, new MyRoomLayoutInfo { ItemNo = furniture.id, ItemUniqueNo = furniture.uid, Position = position, Direction = direction });
    }

    protected override GuildRoomEdit.PublishMenuWindow CreatePublishMenuWindow()
    {
      return CommonApiBase.CreateUi(base.gameObject, GameConstants.UI_ROOT_PATH, PublishMenuWindow.kResourcePath, false).GetComponent<PublishMenuWindow>();
    }

    protected override GuildRoomEdit.FurniturePlacementWindow CreateFurniturePlacementWindow()
    {
      // Each placement window gets the client's room size id as it stands when the window is
      // built.
      FurniturePlacementWindow window = CommonApiBase.CreateUi(base.gameObject, GameConstants.UI_ROOT_PATH, FurniturePlacementWindow.kResourcePath, false).GetComponent<FurniturePlacementWindow>();
      window.room_size_id = m_my_room_ui_client.room_size_id;
      return window;
    }

    protected override GuildRoomEdit.FloorFurniturePlacementWindow CreateFloorFurniturePlacementWindow()
    {
      FloorFurniturePlacementWindow window = CommonApiBase.CreateUi(base.gameObject, GameConstants.UI_ROOT_PATH, "ui/MyRoomEdit/FloorFurniturePlacementWindow", false).GetComponent<FloorFurniturePlacementWindow>();
      window.SetRoomSizeID(m_my_room_ui_client.room_size_id);
      return window;
    }

    protected override GuildRoomEdit.SelectFurnitureWindow CreateSelectFurnitureWindow()
    {
      SelectFurnitureWindow window = CommonApiBase.CreateUi(base.gameObject, GameConstants.UI_ROOT_PATH, SelectFurnitureWindow.kResourcePath, false).GetComponent<SelectFurnitureWindow>();
      window.SetFurnitureStatusPreviewInfoFactory(m_my_room_ui_client.furniture_status_preview_info_factory);
      return window;
    }

  }
}
