/*
 * The furniture select window of a player's own room, holding the factory that makes the status
 * preview of a furniture for this room.
 */
namespace MyRoomEdit
{
  public class SelectFurnitureWindow : GuildRoomEdit.SelectFurnitureWindow
  {
    public static readonly string kResourcePath = "ui/MyRoomEdit/SelectFurnitureWindow";

    private MyRoom.IStatusPreviewInfoFactory m_furniture_status_preview_info_factory;

    public void SetFurnitureStatusPreviewInfoFactory(MyRoom.IStatusPreviewInfoFactory factory)
    {
      m_furniture_status_preview_info_factory = factory;
    }
  }
}
