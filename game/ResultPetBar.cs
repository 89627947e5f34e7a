//=============================================================================
// ResultPetBar
//=============================================================================

using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// ペット情報一つ
/// <summary>
public class ResultPetBar : MonoBehaviour
{
	/// <summary>
	/// プレハブのリソースパス
	/// </summary>
	public static readonly string BAR_RES_PATH = "ui/PetWindow/ResultPetBar";
	
	[SerializeField]
	private UISprite spriteIcon;

	[SerializeField]
	private UISprite spriteIconFrame;
	
	[SerializeField]
	private UISlider sliderExp;
	
	[SerializeField]
	private UISprite spriteLockIcon;
	
	[SerializeField]
	private ItemDescPanel panelStatusDesc;
	
	[SerializeField]
	private UIGrid		gridRankRoot;
	
	/// <summary>
	/// Star sprites are gathered from gridRankRoot's children in Awake, and the Element setter
	/// relies on that list being filled.
	/// </summary>
	private List<UISprite> listStarIcon;
	/// <summary>
	/// ペットえれめんと
	/// <summary>
	private PetsElement petElement = null;
	public PetsElement Element {
		get {
			return petElement;
		}

		private set
		{
			petElement = value;
			if(petElement != null)
			{
				spriteIcon.spriteName = petElement.icon_path;

				// The rank splits into an icon tier and a star count: starNum is what remains
				// after LankDispMax stars for each tier below iconIndex. For example, with
				// LankDispMax 5 and iconIndex 1, rank 7 shows 2 stars using the tier-1 icon.
				int iconIndex = ItemData.CalcRankIconIndex((int)petElement.rank);
				int starNum = petElement.rank - (ItemData.LankDispMax * iconIndex);
				// Stars past starNum are hidden and disabled. If starNum exceeds the number of
				// star children, only as many stars as there are children appear.
				for(int i = 0; i < listStarIcon.Count; ++i) {
					if(i < starNum) {
						listStarIcon[i].gameObject.SetActive(true);
						listStarIcon[i].enabled =  true;
						listStarIcon[i].spriteName = ItemData.LankIconName[iconIndex];
					} else {
						listStarIcon[i].gameObject.SetActive(false);
						listStarIcon[i].enabled =  false;
					}
				}
			}
		}
	}

	/// <summary>
	/// ペットデータ
	/// <summary>
	private PetData		petData;

	/// <summary>
	/// Every star starts inactive until an Element is assigned.
	/// </summary>
	private void Awake()
	{
		listStarIcon = new List<UISprite>();
		for(int i = 0; i < gridRankRoot.transform.childCount; ++i) {
			GameObject goStar = gridRankRoot.transform.GetChild(i).gameObject;
			UISprite SpriteIconStar = goStar.GetComponent<UISprite>();
			listStarIcon.Add(SpriteIconStar);
			goStar.SetActive(false);
		}
	}
	/// <summary>
	/// 合成素材データのセット
	/// <summary>
	public System.Collections.IEnumerator SetBasePetData(PetData argPetData)
	{
		petData = argPetData;
		// A pet_no of zero or less leaves the bar untouched, and the coroutine ends without
		// yielding.
		if(0 < petData.pet_no) {
			// The master lookup is used without a null check, so the pet must exist in petsData.
			PetsElement masterData = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
			//アイコン情報の取得
			Element = masterData;
			
			//フラグの設定
			spriteLockIcon.enabled = petData.lock_flg;

			//プログレスバーの設定
			PetLevelsElement nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)petData.st_lv);
			PetLevelsElement nextLevel = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)(petData.st_lv+1));
			int per = 0;
			if(nextLevel != null){
				// Progress is the current exp over the exp span of this level. With level totals
				// 100 and 250 and st_exp 75, the span is 150 and per is 50, giving a slider value
				// of 0.5. per is cut to a whole percent before the slider uses it.
				int nextExp = nextLevel.total_exp - nowLevel.total_exp;
				per = (int)(((float)petData.st_exp / nextExp) * 100);
				sliderExp.sliderValue = per/100.0f;
			}
			else{
				// With no next-level row, the slider is empty and per stays 0 in the text.
				sliderExp.sliderValue = 0;
			}
			
			//詳細ウィンドウの設定
			string statusStr = string.Empty;
			// Requests status bonuses for this pet number and level. The callback appends
			// "name:value " for each nonzero bonus, and the string stays empty when no info comes
			// back.
			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info)=>
			{
				if(info.HasValue)
				{
					if(info.Value.add_hp != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_HP) + ":{0} ", info.Value.add_hp);
					}
					
					if(info.Value.add_sp != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_SP)+ ":{0} ", info.Value.add_sp);
					}
					
					if(info.Value.add_str != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_STR) + ":{0} " ,info.Value.add_str);
					}
					
					if(info.Value.add_vit != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_VIT) + ":{0} ", info.Value.add_vit);
					}
					
					if(info.Value.add_int != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_INT) + ":{0} ",info.Value.add_int);
					}
					
					if(info.Value.add_men != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_MEN) + ":{0} ", info.Value.add_men);
					}
					
					if(info.Value.add_dex != 0) {
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_DEX) + ":{0} ",info.Value.add_dex);
					}
				}
			}, argPetData.pet_no, argPetData.st_lv);
			
			// Renders as the pet name, then "Lv" with level and percent, then the status line.
			string descStrBase = "{0}\nLv{1}({2}%)\n{3}";
			string descStr = string.Format(descStrBase,masterData.pet_name,petData.st_lv,per,statusStr);
			panelStatusDesc.SetDescText(descStr);
		}
	}
	/// <summary>
	/// 合成後データのセット
	/// argPetData	: 合成後のデータ
	/// argCompareData	:比較対象データ
	/// <summary>
	public System.Collections.IEnumerator SetResultPetData(PetData argPetData, PetData argCompareData)
	{
		// argCompareData is the pet before synthesis, and the values shown for argPetData are
		// colored against it.
		petData = argPetData;
		if(0 < petData.pet_no) {
			PetsElement masterData = GlobalResources.GLOBAL_RESOURCES.petsData.find(petData.pet_no);
			//アイコン情報の取得
			Element = masterData;
			
			//フラグの設定
			spriteLockIcon.enabled = petData.lock_flg;
			
			//プログレスバーの設定
			PetLevelsElement nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)argCompareData.st_lv);
			PetLevelsElement nextLevel = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)(argCompareData.st_lv+1));
			int nextExp = 0;
			int comparePer = 0;
			if(nextLevel != null){
				nextExp = nextLevel.total_exp - nowLevel.total_exp;
				comparePer = (int)(((float)argCompareData.st_exp / nextExp) * 100);
			}
			//元データの詳細取得
			PetGetStatusEffectResponse.Info? basePetStatus = null;
			// Base stats are fetched and awaited first, so basePetStatus is set before the result
			// stats are colored below. If no info arrives it stays null, and no stat is
			// highlighted.
			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info)=>
			{
				if(info.HasValue){
					basePetStatus = info.Value;
				}
			}, argCompareData.pet_no, argCompareData.st_lv);
			
			//実際の表示
			nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)petData.st_lv);
			nextLevel = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)(petData.st_lv+1));
			int per = 0;
			if(nextLevel != null){
				nextExp = nextLevel.total_exp - nowLevel.total_exp;
				per = (int)(((float)petData.st_exp / nextExp) * 100);
				sliderExp.sliderValue = per/100.0f;
			}
			else{
				sliderExp.sliderValue = 0;
			}
			
			//詳細ウィンドウの設定
			string statusStr = string.Empty;
			// NGUI color tags: yellow marks a changed value, and white closes it back to the
			// normal color.
			string nomalColor = "[FFFFFF]";
			string changeColor = "[FFFF00]";
			// The result pet's stats are requested by its unique id, not by pet number and level
			// as for the base pet.
			yield return CommonApi.PetGetStatusEffectStart((PetGetStatusEffectResponse.Info? info)=>
			{
				if(info.HasValue)
				{
					if(info.Value.add_hp != 0) {
						// Yellow appears only when the base value is known and differs. A stat
						// that is zero on the result is left out even if the base had it, and the
						// same rule repeats for each stat below.
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_hp != info.Value.add_hp)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_HP) + ":{0}{1}{2} ", color, info.Value.add_hp, nomalColor);
					}
					
					if(info.Value.add_sp != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_sp != info.Value.add_sp)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_SP)+ ":{0}{1}{2} ", color, info.Value.add_sp, nomalColor);
					}
					
					if(info.Value.add_str != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_str != info.Value.add_str)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_STR) + ":{0}{1}{2} ",color, info.Value.add_str, nomalColor);
					}
					
					if(info.Value.add_vit != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_vit != info.Value.add_vit)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_VIT) + ":{0}{1}{2} ",color, info.Value.add_vit, nomalColor);
					}
					
					if(info.Value.add_int != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_int != info.Value.add_int)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_INT) + ":{0}{1}{2} ", color, info.Value.add_int, nomalColor);
					}
					
					if(info.Value.add_men != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_men != info.Value.add_men)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_MEN) + ":{0}{1}{2} ", color, info.Value.add_men, nomalColor);
					}
					
					if(info.Value.add_dex != 0) {
						string color = (basePetStatus.HasValue && basePetStatus.Value.add_dex != info.Value.add_dex)?changeColor:nomalColor;
						statusStr += string.Format(StringTable.GetStringTable(StringTable.TableData.STATUS_DEX) + ":{0}{1}{2} ", color, info.Value.add_dex, nomalColor);
					}
				}
			}, petData.pet_uid);
			// The level is highlighted only when it rose, the percentage whenever it differs. For
			// example, base Lv3 at 40% and result Lv4 at 10% highlight both.
			string LvColor = (petData.st_lv > argCompareData.st_lv)?changeColor:nomalColor;
			string perColor = (per != comparePer)?changeColor:nomalColor;
			// The second and fifth placeholders open a color, and the fourth and seventh reset it
			// to white, around the level and the percentage.
			string descStrBase = "{0}\nLv{1}{2}{3}({4}{5}{6}%)\n{7}";
			string descStr = string.Format(descStrBase,masterData.pet_name,LvColor,petData.st_lv,nomalColor,perColor,per,nomalColor,statusStr);
			panelStatusDesc.SetDescText(descStr);
		}
	}

}
