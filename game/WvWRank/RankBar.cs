/*
 * One row of the WvWRank lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace WvWRank
{
	public class RankBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
