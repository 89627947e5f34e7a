/*
 * Bar for one monster in the sell list, showing its name, level and rarity stars. Awake collects
 * and hides the star sprites, and setting PetData fills the labels from the master entry for its
 * pet_no.
 */
using System.Collections.Generic;
using UnityEngine;
// 売却モンスターのリストに使うバー.
public class PetSimpleBar : MonoBehaviour {
	/// バーのリソースパス.
	public static readonly string BAR_RES_PATH = "ui/PetWindow/PetSimpleBar";

	/// 名前.
	[SerializeField] UILabel m_NameLabel;
	/// レベル.
	[SerializeField]  UILabel m_LvLabel;
	/// レアリティ.
	[SerializeField]  UIGrid m_RankRoot;
	/// レアリティ.
	List<UISprite> m_StarIconList;
	///モンスターデータ.
	PetData m_PetData;

	/// プロパティ
	public UILabel LvLabel {
		set { m_LvLabel = value; }
		get { return m_LvLabel; }
	}
	
	/// プロパティ
	public PetData PetData {
		get {
			return m_PetData;
		}
		
		set {
			m_PetData = value;
			PetsElement res = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);//モンスターマスタを取り出す.
			// With no master entry, the name and stars keep their previous state, but the level is
			// still set.
			if (res != null) {
				m_NameLabel.text = res.pet_name;
				int rankIconNumber = ItemData.CalcRankIconIndex(res.rank);
				// The rank splits into an icon set and a star count, where rankNum is rank minus
				// LankDispMax times the icon index. If LankDispMax were 5 and the index 1, rank 7
				// would show 2 stars.
				int rankNum = res.rank - ItemData.LankDispMax * rankIconNumber;
				for (int i = 0; i < m_StarIconList.Count; i++) {
					if (i < rankNum) {
						m_StarIconList[i].gameObject.SetActive(true);
						m_StarIconList[i].spriteName = ItemData.LankIconName[rankIconNumber];
					} else {
						m_StarIconList[i].gameObject.SetActive(false);
					}
				}
			}
			m_LvLabel.text = string.Format("Lv{0}", value.st_lv);
		}
	}

	void Awake () {
		m_StarIconList = new List<UISprite>();
		// Must run before PetData is set, because the setter walks m_StarIconList.
		for (int i = 0; i < m_RankRoot.transform.childCount; i++) {
			GameObject obj = m_RankRoot.transform.GetChild(i).gameObject;
			var uisprite = obj.GetComponent<UISprite>();
			m_StarIconList.Add(uisprite);
			obj.SetActive(false);
		}
	}
}
