/*
 * The room change menu of a player's own room. The program names it only as what
 * IRoomChangeMenuWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class RoomChangeMenuWindow : UiPanelControl
	{
	}
}
