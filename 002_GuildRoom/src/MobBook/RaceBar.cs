/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace MobBook
{
	public class RaceBar : HighlightBarBase
	{
		public class BarMetaData
		{
			/// <summary>種族ID</summary>
			public byte race_id;
		}
	}
}
