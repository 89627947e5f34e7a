/// <summary>
/// Six item tests, each implementing ItemFindRule.IsOK for one FullItemInfo: item-table rarity at
/// or above a boundary (default 3), build level at or above a boundary (default 2), a positive
/// arousal count, a nonzero last decimal digit of element_item_no, a positive monster type, or any
/// positive extend_item_noS entry. No rule shares state with another. ValuableItemFinderBuilder
/// puts all six into an ItemFinderOr, which keeps an item when any one of them passes. An item
/// number missing from itemData fails the rarity test instead of throwing.
/// </summary>
public class ItemFindRuleRare : ItemFindRule
{
	public byte rare_boundary { set { m_rare_boundary = value; } }

	public ItemFindRuleRare() {}

	public ItemFindRuleRare( byte rare_boundary )
	{
		m_rare_boundary = rare_boundary;
	}

	public bool IsOK( FullItemInfo item )
	{
		ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.item_no );
		return item_element != null ? item_element.rare >= m_rare_boundary : false;
	}

	private byte m_rare_boundary = 3;
}

public class ItemFindRuleBuildLevel : ItemFindRule
{
	public ItemFindRuleBuildLevel() {}

	public ItemFindRuleBuildLevel( int build_level_boundary )
	{
		m_build_level_boundary = build_level_boundary;
	}

	public bool IsOK( FullItemInfo item )
	{
		return item.build_lv >= m_build_level_boundary;
	}

	public int build_level_boundary { set { m_build_level_boundary = value; } }

	private int m_build_level_boundary = 2;
}

public class ItemFindRuleArousal : ItemFindRule
{
	public ItemFindRuleArousal() {}

	public bool IsOK( FullItemInfo item )
	{
		return item.arousal_count.HasValue ? item.arousal_count.Value > 0 : false;
	}
}

public class ItemFindRuleElement : ItemFindRule
{
	public ItemFindRuleElement() {}

	public bool IsOK( FullItemInfo item )
	{
		return (item.element_item_no % 10) > 0;
	}
}

public class ItemFindRuleMonsterType : ItemFindRule
{
	public ItemFindRuleMonsterType() {}

	public bool IsOK( FullItemInfo item )
	{
		return item.monster_type > 0;
	}
}

public class ItemFindRuleSlot : ItemFindRule
{
	public ItemFindRuleSlot() {}

	public bool IsOK( FullItemInfo item )
	{
		if( item.extend_item_noS == null )
		{
			return false;
		}
		foreach( int extend_item_no in item.extend_item_noS )
		{
			if( extend_item_no > 0 )
			{
				return true;
			}
		}
		return false;
	}
}
