/*
 * The floor placement window of a player's own room, holding the room size id that the factory
 * gives it.
 */
namespace MyRoomEdit
{
  public class FloorFurniturePlacementWindow : GuildRoomEdit.FloorFurniturePlacementWindow
  {
    private int m_room_size_id;

    public void SetRoomSizeID(int room_size_id)
    {
      m_room_size_id = room_size_id;
    }
  }
}
