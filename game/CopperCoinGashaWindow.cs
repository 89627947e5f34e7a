/*
 * Copper coin gacha screen, the window of the manager's prefab (CopperCoinGashaManager's gasha window).
 * It lists the gachas (GameGachasData) as gasha bars; the chosen one shows its lineup, asked from the
 * server, as lineup bars and what one draw costs against the coins in the bag. The draw button asks
 * first, refuses a draw without the coins, then draws once and hands the result to the manager's
 * result window; the close button closes the manager. LineupBarKind says what a lineup bar shows: a
 * usable item, a weapon or armour, an avatar, or a pet.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CopperCoinGashaWindow : UiPanelControl
{
	public enum LineupBarKind
	{
		USE_ITEM,
		WAPON_ARMOR,
		AVATER,
		PET,
	}

	const string DRAW_BUTTON = "DrawButton";
	const string CLOSE_BUTTON = "CloseButton";

	[SerializeField]
	UILabel m_title_label;
	[SerializeField]
	UILabel m_coin_label;
	[SerializeField]
	ScrollBarPanel_lambda m_gasha_scroll;
	[SerializeField]
	ScrollBarPanel_lambda m_lineup_scroll;

	CopperCoinGashaManager m_manager;
	List<CopperCoinGashaGashaBar> m_gasha_bars = new List<CopperCoinGashaGashaBar>();
	CopperCoinGashaGashaBar m_select_bar;
	int m_coin_count;
	bool m_is_task;

	protected override void Awake()
	{
		base.Awake();
		m_manager = GetComponentInParent<CopperCoinGashaManager>();
		m_title_label.text = StringTable.GetStringTable((StringTable.TableData)4039);
		m_gasha_scroll.BarClickFunc = barObject => StartCoroutine(SelectTask(barObject.GetComponent<CopperCoinGashaGashaBar>()));
		inputEvent = Close;
	}

	IEnumerator Start()
	{
		GameGachasElement[] gachas = GlobalResources.GLOBAL_RESOURCES.gameGachasData.elements;
		m_gasha_bars = m_gasha_scroll.CreateAndSetBar<CopperCoinGashaGashaBar>((bar, idx) =>
		{
			bar.name = "GashaBar:" + idx;
			bar.element = gachas[idx];
			bar.ChangeColor(false);
		}, gachas.Length, CopperCoinGashaGashaBar.BAR_RES_PATH);
		if (m_gasha_bars.Count > 0)
		{
			yield return SelectTask(m_gasha_bars[0]);
		}
	}

	/// <summary>Shows the lineup and the cost of a gacha.</summary>
	IEnumerator SelectTask(CopperCoinGashaGashaBar bar)
	{
		if (bar == null || m_is_task)
		{
			yield break;
		}
		m_is_task = true;
		if (m_select_bar != null)
		{
			m_select_bar.ChangeColor(false);
		}
		m_select_bar = bar;
		bar.ChangeColor(true);
		CommonUtilBase.CreateConnectDialog();
		GameGachaListLineupResponse.LineupData[] lineup = new GameGachaListLineupResponse.LineupData[0];
		yield return CommonApi.GameGachaListLineupStart_New(data => lineup = data ?? lineup, bar.element.gacha_no);
		yield return UpdateCoinTask();
		CommonUtilBase.DeleteConnectDialog();
		m_lineup_scroll.AllBarDestroy();
		m_lineup_scroll.CreateAndSetBar<CopperCoinGashaLineupBar>((lineup_bar, idx) =>
		{
			lineup_bar.name = "LineupBar:" + idx;
			ItemElement element = GlobalResources.GLOBAL_RESOURCES.itemData.find(lineup[idx].item_no);
			if (element != null)
			{
				Initializer(element).InitializeBar(lineup_bar, element);
			}
			lineup_bar.is_new = false;
		}, lineup.Length, CopperCoinGashaLineupBar.BAR_RES_PATH);
		m_is_task = false;
	}

	/// <summary>The initializer of a lineup bar, by the item's kind.</summary>
	static CopperCoinGashaLineupBarInitializer Initializer(ItemElement element)
	{
		if (element.isPet)
		{
			return new CopperCoinGashaPetBarInitializer();
		}
		if (element.isAvatarWeapon || element.isAvatarArmor)
		{
			return new CopperCoinGashaAvatarBarInitializer();
		}
		if (element.isWeapon || element.isArmor)
		{
			return new CopperCoinGashaWeaponArmorBarInitializer();
		}
		return new CopperCoinGashaUseItemBarInitializer();
	}

	/// <summary>Counts the coins of the chosen gacha in the bag.</summary>
	IEnumerator UpdateCoinTask()
	{
		GameGachasElement gacha = m_select_bar.element;
		int count = 0;
		yield return CommonApi.GetInventoryItemListStart(res =>
		{
			if (res != null && res.inBag != null)
			{
				foreach (InventoryListResponsePacket.Bag bag in res.inBag)
				{
					if (bag.itemNo == gacha.cost_item_no)
					{
						count += bag.itemCount;
					}
				}
			}
		});
		m_coin_count = count;
		ItemElement coin = GlobalResources.GLOBAL_RESOURCES.itemData.find(gacha.cost_item_no);
		m_coin_label.text = string.Format(StringTable.GetStringTable((StringTable.TableData)4042), coin != null ? coin.jpName : string.Empty, m_coin_count, gacha.cost_count);
	}

	public override void OnChildClick(GameObject component)
	{
		if (m_is_task)
		{
			return;
		}
		switch (component.name)
		{
			case DRAW_BUTTON:
				// the manager runs it: its pop-ups hide this window meanwhile
				m_manager.StartCoroutine(DrawTask());
				break;
			case CLOSE_BUTTON:
				Close();
				break;
		}
	}

	/// <summary>Asks, refuses a draw without the coins, else draws once and shows what it gave.</summary>
	IEnumerator DrawTask()
	{
		if (m_select_bar == null)
		{
			yield break;
		}
		m_is_task = true;
		GameGachasElement gacha = m_select_bar.element;
		ItemElement coin = GlobalResources.GLOBAL_RESOURCES.itemData.find(gacha.cost_item_no);
		string coin_name = coin != null ? coin.jpName : string.Empty;
		bool answered = false;
		bool yes = false;
		m_manager.ShowYesNoWindow(gameObject, StringTable.GetStringTable((StringTable.TableData)4043),
			string.Format(StringTable.GetStringTable((StringTable.TableData)4044), gacha.name, coin_name, gacha.cost_count), res =>
			{
				yes = res;
				answered = true;
			});
		while (!answered)
		{
			yield return null;
		}
		if (yes && m_coin_count < gacha.cost_count)
		{
			m_manager.ShowOKWindow(gameObject, StringTable.GetStringTable((StringTable.TableData)4045),
				string.Format(StringTable.GetStringTable((StringTable.TableData)4046), coin_name, gacha.cost_count));
		}
		else if (yes)
		{
			GameGachaDoResponse result = null;
			CommonUtilBase.CreateConnectDialog();
			yield return CommonApi.GameGachaDoStart(res => result = res, gacha.gacha_no, false);
			yield return UpdateCoinTask();
			CommonUtilBase.DeleteConnectDialog();
			if (result != null)
			{
				m_manager.ShowResultWindow(gameObject, result);
			}
		}
		m_is_task = false;
	}

	void Close()
	{
		if (!m_is_task)
		{
			m_manager.CloseUI();
		}
	}
}
