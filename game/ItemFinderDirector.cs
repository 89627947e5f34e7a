/// <summary>
/// Runs a builder's create and add-rules steps in order, returning its finder.
/// </summary>
public class ItemFinderDirector
{
	public ItemFinder Create( ItemFinderBuilder builder )
	{
		builder.CreateInstance();
		builder.AddItemFindRule();
		return builder.item_finder;
	}
}
