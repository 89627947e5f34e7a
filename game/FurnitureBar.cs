/*
 * One row of the GuildRoom / MyRoom lists. MetaData holds the row's BarMetaData; the list that builds
 * the row hands it over, and the row's command reads it back when the row is picked.
 */
public class FurnitureBar : HighlightBarBase
{
	public class BarMetaData
	{
	}
}
