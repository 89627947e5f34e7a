/*
 * The model room menu of a player's own room. The program names it only as what
 * IModelRoomMenuWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class ModelRoomMenuWindow : UiPanelControl
	{
	}
}
