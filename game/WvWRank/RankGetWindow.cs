/*
 * The WvW rank window: the own rank and the rank list. The program names it only as what
 * IRankGetWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace WvWRank
{
	public class RankGetWindow : UiPanelControl
	{
	}
}
