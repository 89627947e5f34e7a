/*
 * Plain model behind the valuable-item confirmation view. It stores the title, header, message and
 * button texts and the result callback, and it builds one item-list string from an array of items.
 * NGUIValuableItemConfirmationWindow writes into it and copies its values to the labels.
 */
using System;

public class ValuableItemConfirmationWindow : IValuableItemConfirmationWindow
{
	public string title_text
	{
		get { return m_title_text; }
		set { m_title_text = value;}
	}

	public string header_text
	{
		get { return m_header_text; }
		set { m_header_text = value; }
	}

	public string white_message_text
	{
		get { return m_white_message_text; }
		set { m_white_message_text = value; }
	}

	public string red_message_text
	{
		get { return m_red_message_text; }
		set { m_red_message_text = value; }
	}

	public string cancel_button_text
	{
		get { return m_cancel_button_text; }
		set { m_cancel_button_text = value; }
	}

	public string ok_button_text
	{
		get { return m_ok_button_text; }
		set { m_ok_button_text = value; }
	}

	public Action<ValuableItemConfirmationResult> call_back
	{
		get { return m_call_back; }
		set { m_call_back = value; }
	}

	public string item_name_text { get { return m_item_name_text; } }

	public void SetItemNameText( FullItemInfo[] items )
	{
		// Rebuilt from scratch on each call; an empty array leaves an empty string.
		m_item_name_text = string.Empty;
		foreach( FullItemInfo item in items )
		{
			ItemElement item_element = GlobalResources.GLOBAL_RESOURCES.itemData.find( item.item_no );
			if( item_element == null )
			{
				// Items not found in itemData are skipped, not listed.
				continue;
			}
			// Each item appends the kTOST_DELETE_ID format filled with its name and amount; any
			// separator between items comes from that format.
			m_item_name_text += string.Format( StringTable.GetStringTable( StringTable.TableData.kTOST_DELETE_ID ), item_element.jpName, item.item_amount );
		}
	}

	private string m_title_text;
	private string m_header_text;
	private string m_item_name_text;
	private string m_white_message_text;
	private string m_red_message_text;
	private string m_cancel_button_text;
	private string m_ok_button_text;
	private Action<ValuableItemConfirmationResult> m_call_back;
}
