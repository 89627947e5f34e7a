/*
 * The publish menu of a player's own room: the guild room's publish menu from this room's prefab.
 */
namespace MyRoomEdit
{
  public class PublishMenuWindow : GuildRoomEdit.PublishMenuWindow
  {
    public static readonly string kResourcePath = "ui/MyRoomEdit/PublishMenuWindow";
  }
}
