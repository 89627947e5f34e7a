/*
 * The furniture sale window of a player's own room. The program names it only as what
 * IFurnitureSaleWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class FurnitureSaleWindow : UiPanelControl
	{
	}
}
