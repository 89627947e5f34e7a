/*
 * Filters an item array, keeping each item that at least one added rule accepts.
 */
using System;
using System.Collections.Generic;

public class ItemFinderOr : ItemFinder
{
	protected ItemFindRule[] item_find_rules { get { return m_item_find_rules.ToArray(); } }

	public void AddItemFindRule( ItemFindRule item_find_rule )
	{
		m_item_find_rules.Add( item_find_rule );
	}

	public FullItemInfo[] FindItems( FullItemInfo[] items )
	{
		// Stops at the first accepting rule; with no rules added, the result is empty.
		return Array.FindAll( items, item => {
			foreach( ItemFindRule rule in m_item_find_rules )
			{
				if( rule.IsOK( item ) )
				{
					return true;
				}
			}
			return false;
		} );
	}

	private List<ItemFindRule> m_item_find_rules = new List<ItemFindRule>();
}
