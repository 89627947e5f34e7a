/*
 * The category select window of furniture making, chosen by recipe category. The program names it
 * only as what ICreateCategorySelectWindowBuilder hands back, so it holds no members of its own
 * yet.
 */
namespace MyRoom
{
	public class CreateCategorySelectWindow : UiPanelControl
	{
	}
}
