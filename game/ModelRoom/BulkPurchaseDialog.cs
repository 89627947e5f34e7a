/*
 * The dialog that buys all the furniture of a model room at once. The program names it only as
 * what IBulkPurchaseDialogBuilder hands back, so it holds no members of its own yet.
 */
namespace ModelRoom
{
	public class BulkPurchaseDialog : UiPanelControl
	{
	}
}
