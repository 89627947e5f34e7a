/*
 * Builds an ItemFinder for ItemFinderDirector: makes it, adds its rules, hands it out.
 */
public interface ItemFinderBuilder
{
    void CreateInstance();

    void AddItemFindRule();

    ItemFinder item_finder { get; }
}
