/*
 * The furniture category select window of a player's own room. The program names it only as what
 * IFurnitureCategorySelectWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class FurnitureCategorySelectWindow : UiPanelControl
	{
	}
}
