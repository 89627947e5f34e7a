/*
 * One row of the MyRoom lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace MyRoom
{
	public class RoomBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
