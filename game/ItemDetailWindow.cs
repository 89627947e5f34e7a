/*
 * Item detail window of the slot (jewel) screens. Its mode says what the detail is opened for:
 * attaching a jewel to a slot, detaching one, or unlocking a slot.
 */
public class ItemDetailWindow : UiPanelControl
{
	public enum ItemDetailWindowMode
	{
		SlotAttachItem,
		SlotDetachItem,
		SlotUnLockItem,
	}
}
