/*
 * The window that delivers finished furniture to the warehouse. The program names it only as what
 * IDeliverWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class DeliverWindow : UiPanelControl
	{
	}
}
