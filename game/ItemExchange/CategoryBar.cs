/*
 * One row of the ItemExchange lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace ItemExchange
{
	public class CategoryBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
