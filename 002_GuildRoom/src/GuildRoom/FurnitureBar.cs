/*
 * One row of the furniture lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace GuildRoom
{
	public class FurnitureBar : HighlightBarBase
	{
		public class BarMetaData
		{
			/// <summary>家具</summary>
			public Furniture furniture;
		}
	}
}
