/*
 * The window that edits who may enter a player's own room. The program names it only as what
 * IPermissionEditWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class PermissionEditWindow : UiPanelControl
	{
	}
}
