/*
 * The PvP ranking list. The program names it only as what IRankingWindowBuilder hands back, so it
 * holds no members of its own yet.
 */
namespace PvPRanking
{
	public class RankingWindow : UiPanelControl
	{
	}
}
