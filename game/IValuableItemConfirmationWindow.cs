/*
 * What a confirmation of handing over valuable items offers: its texts, the items' names and the
 * answer's callback. ValuableItemConfirmationWindow keeps the texts and the answer;
 * NGUIValuableItemConfirmationWindow shows them.
 */
using System;

public interface IValuableItemConfirmationWindow
{
	string title_text { set; }
	string header_text { set; }
	string white_message_text { set; }
	string red_message_text { set; }
	string cancel_button_text { set; }
	string ok_button_text { set; }
	Action<ValuableItemConfirmationResult> call_back { set; }

	void SetItemNameText(FullItemInfo[] items);
}
