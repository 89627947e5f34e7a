/*
 * The quest counter's detail page (the quest picked from the list). It keeps the bag items for
 * the windows it opens (BagItemList) and opens the dungeon point recovery window with the item
 * chosen on the item choice (ChangeDpRecoverWindow; none chosen: the window without an item).
 * WindowON shows it again when a window over it closes; QuestFinishWindowON shows it after a
 * quest was finished. instance is the open page.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDetailMenu : UiPanelControl
{
	public static QuestDetailMenu instance { get; private set; }

	readonly DungeonMenuManagerCore m_Core = new DungeonMenuManagerCore();

	/// <summary>バッグのアイテム</summary>
	public List<InventoryListResponsePacket.Bag> BagItemList { get { return m_Core.bagItems; } }

	protected override void Awake()
	{
		base.Awake();
		instance = this;
		StartCoroutine(m_Core.GetBagItem());
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		m_Core.DeleteRepairWindow();
	}

	public void WindowON()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, true);
	}

	public void WindowOFF()
	{
		CommonUtilBase.SetChildActiveRecursively(gameObject, false);
	}

	/// <summary>クエスト完了後に出し直す（所持品も取り直す）</summary>
	public void QuestFinishWindowON()
	{
		WindowON();
		StartCoroutine(m_Core.GetBagItem());
	}

	/// <summary>DP回復ウィンドウへ（bar が null ならアイテム無し）</summary>
	public void ChangeDpRecoverWindow(EvolutionDungeonItemBar bar, bool isMsg)
	{
		m_Core.OpenFailWindow("QuestDPRecoverMenu", bar != null ? bar.Item : default(InventoryListResponsePacket.Bag), isMsg, gameObject);
	}

	public override void OnBackKey()
	{
		Destroy(gameObject);
	}
}
