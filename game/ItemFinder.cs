/*
 * Finds the items of a list that meet its rules (ItemFinderOr: any rule).
 */
public interface ItemFinder
{
    void AddItemFindRule(ItemFindRule item_find_rule);

    FullItemInfo[] FindItems(FullItemInfo[] items);
}
