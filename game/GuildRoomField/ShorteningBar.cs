/*
 * One row of the GuildRoomField lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace GuildRoomField
{
	public class ShorteningBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
