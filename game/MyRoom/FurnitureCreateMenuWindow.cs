/*
 * The furniture making menu of a player's own room. The program names it only as what
 * IFurnitureCreateMenuWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class FurnitureCreateMenuWindow : UiPanelControl
	{
	}
}
