/*
 * The housing menu of a player's own room: permission, room change, model room, furniture list,
 * buy, create and sale, layout change and close. The program names it only as what
 * IHousingMenuWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class HousingMenuWindow : UiPanelControl
	{
	}
}
