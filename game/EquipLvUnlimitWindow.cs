/*
 * The equip level release of an item: it shows the item as the equip change screen showed it
 * (LvUnlimitInitInfo: name, parameters, rank, icon, slots) over that screen, which it hides
 * (preWindow). Back or the back key close it and give the focus back to the equip choice.
 * OnLvUnlimitSuccess is what the caller runs once the release is done.
 */
using System;
using UnityEngine;

public class EquipLvUnlimitWindow : UiPanelControl
{
	public const string kResourcePath = "ui/EquipChangeWindow/EquipLvUnlimitWindow";

	/// <summary>表示する装備の情報</summary>
	public class LvUnlimitInitInfo
	{
		public string nameLabel;
		public string paramLabel;
		public int itemRank;
		public string iconPath;
		public GameObject preWindow;
		public InventoryListResponsePacket.Bag bag;
		public int[] slotInfo;
		public int slotCap;
		public int slotCnt;
	}

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_ParamLabel;
	[SerializeField]
	UISprite m_IconSprite;
	[SerializeField]
	UILabel m_SlotLabel;
	[SerializeField]
	GameObject m_BackButton;

	LvUnlimitInitInfo m_Info;

	public EquipSetPartsController Ctrl { get; set; }
	public Action OnLvUnlimitSuccess { get; set; }

	public static EquipLvUnlimitWindow Create()
	{
		return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, kResourcePath).GetComponent<EquipLvUnlimitWindow>();
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild(m_BackButton);
		inputEvent = Close;
	}

	public void Init(LvUnlimitInitInfo info)
	{
		m_Info = info;
		m_NameLabel.text = info.nameLabel;
		m_ParamLabel.text = info.paramLabel;
		m_IconSprite.spriteName = info.iconPath;
		m_SlotLabel.text = info.slotCnt + "/" + info.slotCap;
		if (info.preWindow != null)
		{
			info.preWindow.SetActive(false);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (component == m_BackButton)
		{
			Close();
		}
	}

	void Close()
	{
		if (m_Info != null && m_Info.preWindow != null)
		{
			m_Info.preWindow.SetActive(true);
		}
		if (Ctrl != null)
		{
			Ctrl.SetFocusPrevSelectWindow();
		}
		Destroy(gameObject);
	}
}
