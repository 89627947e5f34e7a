/*
 * The status preview window of an exchange item. The program names it only as what
 * IStatusPreviewWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace ItemExchange
{
	public class StatusPreviewWindow : UiPanelControl
	{
	}
}
