/// <summary>
/// Builder that creates an ItemFinderOr and adds all six item rules, with rarity boundary 3 and
/// build level boundary 2, so the finder keeps any item that matches at least one rule.
/// CreateInstance must run before AddItemFindRule.
/// </summary>
public class ValuableItemFinderBuilder : ItemFinderBuilder
{
	public ValuableItemFinderBuilder() {}
	public void CreateInstance() { m_item_finder = new ItemFinderOr(); }
	public void AddItemFindRule()   { m_item_finder.AddItemFindRule( new ItemFindRuleRare( 3 ) );
									  m_item_finder.AddItemFindRule( new ItemFindRuleBuildLevel( 2 ) );
									  m_item_finder.AddItemFindRule( new ItemFindRuleArousal() );
									  m_item_finder.AddItemFindRule( new ItemFindRuleElement() );
									  m_item_finder.AddItemFindRule( new ItemFindRuleMonsterType() );
									  m_item_finder.AddItemFindRule( new ItemFindRuleSlot() );
									}
	public ItemFinder item_finder { get { return m_item_finder; } }

	private ItemFinder m_item_finder;
}
