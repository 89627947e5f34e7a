/*
 * One row of the WvWMenu lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace WvWMenu
{
	public class SimpleCommandBar : HighlightBarBase
	{
		public class BarMetaData
		{
		}
	}
}
