/*
 * Shows one item row on the upgrade screen with a level label, a preview label and an experience
 * gauge. The weapon and cloth setters fill name, stats, element icon and slot icons through a
 * callback and keep the item's stored experience in exp. SetExp draws the current level and gauge.
 * SetUpgradeExp walks the level table to preview where stored plus added experience would land.
 */
using UnityEngine;

public class EQUpgradeDispItemBar : DispItemBarBase
{
	[SerializeField] private UILabel levelLabel;
	[SerializeField] private UILabel upgradeLevelLavel;
	[SerializeField] private UISprite expGageSprite;
	
	private int currentLv = -1;
	private int exp = -1;

	public GameObject LevelLabelObj {
		get { return levelLabel.gameObject; }
	}
	public GameObject UpgradeLevelLabelObj {
		get { return upgradeLevelLavel.gameObject; }
	}
	public int CurrentLv {
		get { return currentLv; }
	}
	public int Exp {
		get { return exp; }
	}
	
	void Start ()
	{
		ParamLabel.enabled = false;
		ItemCountLabel.enabled = false;
	}
	
	/// <summary>
	/// ゲージを更新する
	/// </summary>
	/// <param name="upgradeCnt"></param>
	/// <param name="ratio">0~100の値</param>
	public void SetExp(int upgradeCnt, int ratio)
	{
		currentLv = upgradeCnt;
		
		levelLabel.text = "Lv " + upgradeCnt + "(" + ratio + "%)";
		// ratio is a percent, so 75 fills the gauge to 0.75 and, with upgradeCnt 3, the label
		// reads Lv 3(75%).
		expGageSprite.fillAmount = (float)ratio / 100;
	}
	/// <summary>
	/// Returns the previewed level, or -1 when nothing is added or the next level has no table row.
	/// The result is written into the preview label through the EQ_UPG_UP_PERCENT format as level
	/// and percent.
	/// </summary>
	public int SetUpgradeExp(int upgradeCnt, int exp, int upgradeExp, int itemNo,byte arousal_count=0)
	{
		if (upgradeExp <= 0)
		{
			upgradeLevelLavel.enabled = false;
			return -1;
		}
		upgradeLevelLavel.enabled = true;

		ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemNo);
		// An Astra item already at upgMaxLv gains no levels, so the preview shows its
		// stock-experience percent for the total and returns the max level.
		if(itemElement != null && itemElement.upgMaxLv <= upgradeCnt && itemElement.isAstra)
		{
			var ratio = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(itemElement.itemLv, exp + upgradeExp);
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQ_UPG_UP_PERCENT), upgradeCnt, ratio);
			return itemElement.upgMaxLv;
		}

		int currentExp = exp + upgradeExp;		
		// currentLv is the level being worked toward; the exp difference between the before and
		// current rows is the cost of that step.
		int currentLv = upgradeCnt+1; //1から始まるので
		
		ItemLevelElement before;
		ItemLevelElement current;
		
		before = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(upgradeCnt);
		current = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(currentLv);
		
		if (current == null)
		{
			upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQ_UPG_UP_PERCENT), upgradeCnt, 0);
			return -1;
		}

		//覚醒次数に応じて必要経験値を増やす
		float arousal_ratio;
		// Each arousal multiplies every step cost by 1.2: with 2 arousals a step of 100 costs
		// (int)(100*1.44) = 144.
		if (arousal_count > 0)	arousal_ratio = Mathf.Pow(1.2f, arousal_count);
		else					arousal_ratio = 1f;

		//次のレベルまで足りているかチェック
		while (true)
		{
			// Example with upgradeCnt 3 and every step costing 100: a total of 250 leaves 150
			// after level 4 and 50 after level 5, and the next step gives remain -50, so the
			// preview is level 5 at 50%.
			int need = (int)((current.exp - before.exp)*arousal_ratio);
			int remain = currentExp - need;
			
			if (remain <= 0)
			{
				int ratio = Mathf.FloorToInt((float)currentExp/((float)need) * 100);
				
				// 100 means the total hit the step cost exactly, so it shows as the next level at
				// 0% rather than the lower level at 100%.
				if (ratio == 100)
				{
					currentLv++;
					ratio = 0;
				}
				
				upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQ_UPG_UP_PERCENT), currentLv-1, ratio);
				return currentLv-1;
			}
			
			currentExp = remain;
			currentLv++;
			before = current;
			current = GlobalResources.GLOBAL_RESOURCES.itemLevelData.find(currentLv);
			
			//キャラレベルを超えた場合は「最大Lvのまま経験値を溜める」という現象になります
			//行き過ぎ防止用に満杯だった数値を入れておきます。先に満杯表示したいのなら、ここに１００とか代入して下さい
			if(current == null || itemElement.upgMaxLv < currentLv)
			{
				// Leveling stops when the table runs out or the next level would pass upgMaxLv;
				// Astra items then show the stock percent of the leftover experience and others
				// show 0.
				int lv = currentLv-1;
				if(itemElement.isAstra)
				{
					var ratio = GlobalResources.GLOBAL_RESOURCES.itemAstraStockExpData.GetStockExpPercent(itemElement.itemLv, currentExp);
					upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQ_UPG_UP_PERCENT), lv, ratio);
				}
				else
				{
					upgradeLevelLavel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.EQ_UPG_UP_PERCENT), lv, 0);
				}
				return lv;
			}
		}
	}

	/// <summary>
	/// 武器バー用ユニークデータ
	/// </summary>
	public override void SetWeaponUniInfo(InventoryListResponsePacket.Bag item, ItemInfoWeaponResponsePacket wepPacket)
	{
		CommonUtil.GetWeaponUniqueInfo(item, wepPacket, uniqueInfos => {
			m_NameLabel.text = uniqueInfos.name;
			ParamLabel.text = uniqueInfos.param;
			if (uniqueInfos.ElementIconPath != string.Empty)
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = uniqueInfos.ElementIconPath;
			}
			else
			{
				ElementIcon.enabled = false;
			}

			CommonParts.SetSlotIcon(uniqueInfos);
		}, false);
		// Kept so Exp can return the packet's experience after the row is filled.
		exp = wepPacket.Exp;
	}

	/// <summary>
	/// 防具バー用ユニークデータ
	/// </summary>
	public override void SetClothUniInfo(InventoryListResponsePacket.Bag item, ItemInfoClothingResponsePacket clothPacket)
	{
		CommonUtil.GetClothUniqueInfo(item, clothPacket, (uniqueInfos) => {
			m_NameLabel.text = uniqueInfos.name;
			ParamLabel.text = uniqueInfos.param;
			if (uniqueInfos.ElementIconPath != string.Empty)
			{
				ElementIcon.enabled = true;
				ElementIcon.spriteName = uniqueInfos.ElementIconPath;
			}
			else
			{
				ElementIcon.enabled = false;
			}

			CommonParts.SetSlotIcon(uniqueInfos);
		}, false);
		exp = clothPacket.Exp;
	}

	public void SetIcon(string path)
	{
		SetItemIconPath(path);
	}
}
