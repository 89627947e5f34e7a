/*
 * Fills a lineup bar for one won entry, with one strategy per row kind. Plain use items and avatar
 * gear get only a name and an icon, weapons and armour add attack ranges and level stars, and pets
 * read their own record for name, rarity and rank. Each strategy stores the element and the row
 * kind on the bar, and the result window later reads them to open details. Status labels are only
 * switched off here, never back on.
 */
using UnityEngine;

public interface CopperCoinGashaLineupBarInitializer {
	void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele);
}

public class CopperCoinGashaUseItemBarInitializer : CopperCoinGashaLineupBarInitializer {
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele) {

		bar.element = ele;

		bar.name_label.text = ele.jpName;
		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);
		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon (ele);

		foreach(UISprite sprite in bar.star_icon_list) {
			sprite.gameObject.SetActive(false);
		}

		bar.kind = CopperCoinGashaWindow.LineupBarKind.USE_ITEM;
	}
}

public class CopperCoinGashaWeaponArmorBarInitializer : CopperCoinGashaLineupBarInitializer {
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele) {
		bar.element = ele;

		bar.name_label.text = ele.jpName;

		// If both maxima are non-zero, label 1 shows the ATK range and label 2 the MATK range. If
		// only one is non-zero, its range goes in label 1 and label 2 is hidden, and if neither
		// is, both are hidden. A zero maximum counts as not having that stat, whatever the minimum
		// is.
		if(ele.maxATK != 0 && ele.maxMATK != 0) {
			bar.status_label1.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1280) + ":{0}~{1}", ele.minATK, ele.maxATK);
			bar.status_label2.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1281) + ":{0}~{1}", ele.minMATK, ele.maxMATK);
		}
		else {
			if(ele.maxATK != 0) {
				bar.status_label1.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1280) + ":{0}~{1}", ele.minATK, ele.maxATK);
			}
			else if(ele.maxMATK != 0){
				bar.status_label1.text = string.Format(StringTable.GetStringTable((StringTable.TableData)1281) + ":{0}~{1}", ele.minMATK, ele.maxMATK);
			}
			else {
				bar.status_label1.gameObject.SetActive(false);
			}

			bar.status_label2.gameObject.SetActive(false);
		}

		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon (ele);

		// Level stars appear only for items that carry unique equip info, and passing 0 hides
		// every star.
		bar.ShowStarIcon(ele.isEquipUniqueInfo ? ele.itemLv : 0);

		bar.kind = CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR;
	}
}

public class CopperCoinGashaAvatarBarInitializer : CopperCoinGashaLineupBarInitializer {
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele) {
		bar.element = ele;

		bar.name_label.text = ele.jpName;

		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);

		bar.rarity_label.gameObject.SetActive(false);

		bar.SetItemIcon (ele);

		foreach (UISprite sprite in bar.star_icon_list) {
			sprite.gameObject.SetActive(false);
		}

		bar.kind = CopperCoinGashaWindow.LineupBarKind.AVATER;
	}
}

public class CopperCoinGashaPetBarInitializer : CopperCoinGashaLineupBarInitializer {
	public void InitializeBar(CopperCoinGashaLineupBar bar, ItemElement ele) {
		bar.element = ele;

		// For pet rows the element is the pet's symbol item, and its generalValue1 is the key into
		// the pet data. Name, rarity, icon and rank all come from that pet record, while
		// bar.element keeps the item.
		PetsElement info = GlobalResources.GLOBAL_RESOURCES.petsData.find(ele.generalValue1);

		bar.name_label.text = info.pet_name;

		bar.status_label1.gameObject.SetActive(false);
		bar.status_label2.gameObject.SetActive(false);

		bar.rarity_label.gameObject.SetActive(true);
		bar.rarity_label.text = info.rare.ToString();

		bar.SetPetIcon (info);

		bar.ShowStarIcon(info.rank);

		bar.kind = CopperCoinGashaWindow.LineupBarKind.PET;
	}
}
