/*
 * The furniture recipe select window. The program names it only as what
 * IRecipeSelectWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class RecipeSelectWindow : UiPanelControl
	{
	}
}
