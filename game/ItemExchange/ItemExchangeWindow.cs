/*
 * The item exchange window: the exchange lineup by category. The program names it only as what
 * IItemExchangeWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace ItemExchange
{
	public class ItemExchangeWindow : UiPanelControl
	{
	}
}
