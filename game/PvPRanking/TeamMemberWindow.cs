/*
 * The member list of a ranked team. The program names it only as what ITeamMemberWindowBuilder
 * hands back, so it holds no members of its own yet.
 */
namespace PvPRanking
{
	public class TeamMemberWindow : UiPanelControl
	{
	}
}
