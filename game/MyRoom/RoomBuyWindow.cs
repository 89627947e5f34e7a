/*
 * The room purchase window of the room change screens. The program names it only as what
 * IRoomBuyWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class RoomBuyWindow : UiPanelControl
	{
	}
}
