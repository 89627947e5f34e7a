/*
 * One row of the PvPRanking lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace PvPRanking
{
	public class TeamMemberBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
