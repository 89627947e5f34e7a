/*
 * The PvP ranking menu. The program names it only as what IRankingMenuWindowBuilder hands back,
 * so it holds no members of its own yet.
 */
namespace PvPRanking
{
	public class RankingMenuWindow : UiPanelControl
	{
	}
}
