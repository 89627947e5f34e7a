/*
 * One row of the ReincarnationBonusSkillChange lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace ReincarnationBonusSkillChange
{
	public class SkillBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
