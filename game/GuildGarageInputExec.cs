/*
 * Count input of the guild garage: the window GuildGarageManager.InputWindowMove opens for the stack the
 * player taps on either side. It shows the item (name, detail, effect) and how many to move, from 1 up to
 * the stack's count (all of it at first). OK moves them into the garage (Deposit) or out of it to the bag
 * (Drawer), and both sides of the garage list their items again; a refused move is told in a message.
 * Cancel or the back key close it. GarageKind says which way the items go.
 */
using System.Collections;
using UnityEngine;

public class GuildGarageInputExec : UiPanelControl
{
	public enum GarageKind
	{
		Deposit,
		Drawer,
	}

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_DetailLabel;
	[SerializeField]
	UILabel m_EffectLabel;
	[SerializeField]
	InputCheck m_CountInput;

	int m_Count;
	bool m_IsTask;

	void Start()
	{
		GuildGarageManager manager = GuildGarageManager.m_inst;
		m_NameLabel.text = manager.inputItem.m_itemName;
		m_DetailLabel.text = manager.inputDetail;
		m_EffectLabel.text = manager.inputEffect;
		SetCount(manager.inputItem.m_itemNum);
	}

	void SetCount(int count)
	{
		m_Count = Mathf.Clamp(count, 1, Mathf.Max(1, GuildGarageManager.m_inst.inputItem.m_itemNum));
		m_CountInput.text = m_Count.ToString();
	}

	public override void OnChildSubmit(GameObject component)
	{
		if (component == m_CountInput.gameObject)
		{
			int count;
			SetCount(int.TryParse(m_CountInput.text, out count) ? count : 1);
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_IsTask)
		{
			return;
		}
		switch (component.name)
		{
			case "OKButton":
				StartCoroutine(MoveTask());
				break;
			case "CancelButton":
				Destroy(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		if (!m_IsTask)
		{
			Destroy(gameObject);
		}
	}

	IEnumerator MoveTask()
	{
		m_IsTask = true;
		GuildGarageManager manager = GuildGarageManager.m_inst;
		ServerApiResult result = ServerApiResult.FAILED;
		CommonUtilBase.CreateConnectDialog();
		if (manager.inputKind == GarageKind.Deposit)
		{
			yield return CommonApi.MoveToGuildGarageStart(res => result = res, manager.inputItem.m_itemUniqueID, m_Count);
		}
		else
		{
			yield return CommonApi.MoveFromGuildGarageStart(res => result = res, manager.inputItem.m_itemUniqueID, m_Count);
		}
		CommonUtilBase.DeleteConnectDialog();
		if (result != ServerApiResult.SUCCESS)
		{
			manager.MessageCreate(StringTable.GetStringTable(StringTable.TableData.GUILD_ERROR_INTRO));
		}
		manager.garageDeposit.Exec(false);
		manager.garageDeposit.Exec(true);
		manager.garageDrawer.Exec(false);
		manager.garageDrawer.Exec(true);
		Destroy(gameObject);
	}
}
