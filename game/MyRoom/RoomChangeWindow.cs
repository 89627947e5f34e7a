/*
 * The window that changes a player's own room to another one. The program names it only as what
 * IRoomChangeWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class RoomChangeWindow : UiPanelControl
	{
	}
}
