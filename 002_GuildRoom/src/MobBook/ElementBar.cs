/*
 * One row of the MobBook lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
namespace MobBook
{
	public class ElementBar : HighlightBarBase
	{
		public class BarMetaData
		{
			/// <summary>属性</summary>
			public ElementType element_type;
		}
	}
}
