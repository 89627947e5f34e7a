/*
 * Collect book screen. CollectBookItemInfo is one entry of the book: the item and how far it has
 * been analysed (100 or more counts as analysed).
 */
public class CollectBookUI : UiPanelControl
{
	public class CollectBookItemInfo
	{
		public int itemNo;
		public int analysisVal;
	}
}
