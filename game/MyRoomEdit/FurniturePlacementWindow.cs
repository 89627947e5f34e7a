/*
 * The editing main window of a player's own room: the guild room's placement window from this
 * room's prefab, holding the room size id that the factory gives it.
 */
namespace MyRoomEdit
{
  public class FurniturePlacementWindow : GuildRoomEdit.FurniturePlacementWindow
  {
    public static readonly string kResourcePath = "ui/MyRoomEdit/FurniturePlacementWindow";

    public int room_size_id { get; set; }
  }
}
