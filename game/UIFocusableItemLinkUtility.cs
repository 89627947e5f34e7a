using UnityEngine;

/// <summary>
/// Common focus links of a bar list with a page control under it.
/// </summary>
public static class UIFocusableItemLinkUtility
{
	/// <summary>
	/// Links the page controls (left arrow, page, right arrow) in a row under the last bar:
	/// up from each goes to lastBar, down to below, left / right to the neighbouring control;
	/// down from lastBar goes to the middle control.
	/// </summary>
	public static void FormatPageCtrl(UIFocusableComponent focus, GameObject lastBar, GameObject below, GameObject[] pageCtrl)
	{
		if (focus == null || pageCtrl == null || pageCtrl.Length == 0)
		{
			return;
		}
		for (int i = 0; i < pageCtrl.Length; i++)
		{
			GameObject left = i > 0 ? pageCtrl[i - 1] : null;
			GameObject right = i < pageCtrl.Length - 1 ? pageCtrl[i + 1] : null;
			focus.AddItemLinkElem(new UIFocusableItemLinkElem(pageCtrl[i], lastBar, below, left, right));
		}
		if (lastBar != null)
		{
			focus.AddItemLinkElem(new UIFocusableItemLinkElem(lastBar, null, pageCtrl[pageCtrl.Length / 2]));
		}
	}
}
