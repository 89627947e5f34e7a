//=============================================================================
// SynthesisPetBar
//=============================================================================

using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// ペット強化で使用する
/// ペット情報一つ
/// <summary>
public class SynthesisPetBar : MonoBehaviour
{
	/// <summary>
	/// プレハブのリソースパス
	/// </summary>
	public static readonly string BAR_RES_PATH = "ui/PetWindow/SynthesisPetBar";
	
	[SerializeField] private UILabel   m_NameLabel     = null;
	
	[SerializeField] private UILabel   m_LvLabel       = null;
	
	[SerializeField] private UILabel   m_AfterLvLabel  = null;
	
	[SerializeField] private UISprite  m_IconSprite    = null;
	
	[SerializeField] private UISlider  m_ExpBar        = null;
	
	[SerializeField] private UISprite  m_IconWaku      = null;
	
	[SerializeField] private UISprite  m_KeySprite     = null;
	
	[SerializeField] private UISprite  m_BackSprite    = null;
	
	[SerializeField] private UIGrid		m_RankRoot      = null;
	
	private List<UISprite> 			   m_StarIconList = null;

	/// <summary>
	/// 次のレベルまでの残り経験値
	/// <summary>
	public int restNextExp
	{
		// Filled only by CalculateSynthesisLv, so it reads 0 until that method has run.
		get
		{
			return _restNextExp;
		}
	}

	/// <summary>
	/// Set by CalculateSynthesisLv when the previewed level reaches masterData.max_lv. A zero or
	/// negative addExp resets it to false.
	/// </summary>
	public bool isLvMax
	{
		get {return _isLvMax; }
	}

	/// <summary>
	/// ペットえれめんと
	/// <summary>
	private PetsElement m_Element = null;

	public PetsElement Element {
		get {
			return m_Element;
		}

		set
		{
			m_Element = value;
			if(m_Element != null)
			{
				m_NameLabel.text   = m_Element.pet_name;

				m_IconSprite.spriteName = m_Element.icon_path;

				// The same tier and star split as the rank display: stars past starNum are hidden
				// and disabled.
				int iconIndex = ItemData.CalcRankIconIndex((int)m_Element.rank);
				int starNum = m_Element.rank - (ItemData.LankDispMax * iconIndex);
				for(int i = 0; i < m_StarIconList.Count; ++i) {
					if(i < starNum) {
						m_StarIconList[i].gameObject.SetActive(true);
						m_StarIconList[i].enabled =  true;
						m_StarIconList[i].spriteName = ItemData.LankIconName[iconIndex];
					} else {
						m_StarIconList[i].gameObject.SetActive(false);
						m_StarIconList[i].enabled =  false;
					}
				}
			}
		}
	}

	/// <summary>
	/// ペットデータ
	/// <summary>
	private PetData		m_PetData;

	/// <summary>
	/// 次のレベルまでの残り経験値 / レベル最大フラグ
	/// <summary>
	private int			_restNextExp = 0;
	private bool		_isLvMax = false;

	public PetData PetData {
		get {
			return m_PetData;
		}

		set
		{
			m_PetData = value;
			// Only a positive pet_no updates the bar. The lookups below expect rows for both the
			// current and the next level in the exp table.
			if(0 < m_PetData.pet_no) {
				PetsElement masterData = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
				//アイコン情報の取得
				Element = masterData;

				//フラグの設定
				m_KeySprite.enabled = m_PetData.lock_flg;

				//プログレスバーの設定
				PetLevelsElement nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)m_PetData.st_lv);
				PetLevelsElement nextLevel = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)(m_PetData.st_lv+1));
				int nextExp = nextLevel.total_exp - nowLevel.total_exp;
				int per = (int)(((float)m_PetData.st_exp / nextExp) * 100);
				m_ExpBar.sliderValue = per/100.0f;
				// For level 3 at half progress the label reads "Lv3(50%)".
				m_LvLabel.text = "Lv" + m_PetData.st_lv + "("+per+"%)";
			}
		}
	}

	private void Awake()
	{
		m_StarIconList = new List<UISprite>();
		for(int i = 0; i < m_RankRoot.transform.childCount; ++i) {
			GameObject goStar = m_RankRoot.transform.GetChild(i).gameObject;
			UISprite SpriteIconStar = goStar.GetComponent<UISprite>();
			m_StarIconList.Add(SpriteIconStar);
			goStar.SetActive(false);
		}
	}

	/// <summary>
	/// 合成後のレベルを計算
	/// AddExpに入っている値分経験値を増減させて経験値を表示します
	/// <summary>
	public void CalculateSynthesisLv(int addExp)
	{
		// Uses the Element already assigned by the PetData setter, or else looks the pet up by
		// number.
		PetsElement masterData = null;

		if(m_Element != null)
		{
			masterData = m_Element;
		}
		else
		{
			masterData = GlobalResources.GLOBAL_RESOURCES.petsData.find(m_PetData.pet_no);
		}

		int per = 0;

		// With nothing added, the preview label is hidden and the bar and remaining exp return to
		// the current state. Totals 100 and 250 with st_exp 75 give restNextExp 75 and a slider
		// value of 0.5.
		if(addExp <= 0)
		{
			m_AfterLvLabel.enabled = false;
			_isLvMax = false;

			var nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)m_PetData.st_lv);
			var nextLevel = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)(m_PetData.st_lv+1));
			_restNextExp = nextLevel.total_exp - nowLevel.total_exp - m_PetData.st_exp;//今のレベルでMAXの経験値 - 今経験値

			int nextExp = nextLevel.total_exp - nowLevel.total_exp;
			per = (int)(((float)m_PetData.st_exp / nextExp) * 100);
			m_ExpBar.sliderValue = per/100.0f;

			return;
		}

		m_AfterLvLabel.enabled = true;

		if(masterData != null)
		{
			int nowLv = m_PetData.st_lv;
			var nowLevel  = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)nowLv);
			nowLv++;
			PetLevelsElement levelElement = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)nowLv);
			
			int exp = 0;
			int maxExp = 0;
			int nextExp = 0;
			// exp is the pet's absolute total exp after the addition, so it compares directly with
			// each level row's cumulative total_exp.
			exp = nowLevel.total_exp + m_PetData.st_exp + addExp;
			if(nowLevel != null && levelElement != null)
			{
				maxExp = levelElement.total_exp;
				nextExp = maxExp - nowLevel.total_exp;
			}
			
			// Each pass where exp reaches the row for nowLv moves one level up, so nowLv ends one
			// above the level actually reached. A missing row returns early without updating the
			// bar or the label. Example: level 3 with totals 100, 250 and 450, st_exp 75 and
			// addExp 200 gives exp 375. The loop moves nowLv to 5 and stops, since 375 is below
			// 450.
			while(nowLv < masterData.max_lv)
			{
				if(levelElement != null)
				{
					if(exp >= levelElement.total_exp)
					{
						nowLv++;
						maxExp = levelElement.total_exp;
						levelElement = GlobalResources.GLOBAL_RESOURCES.petLevelsData.find(masterData.exp_table_no,(short)nowLv);
						if(levelElement != null)
						{
							nextExp = levelElement.total_exp - maxExp;
						}
					}
					else
					{
						break;
					}
				}
				else
				{
					return;
				}
			}
			
			// hasExp is the exp held inside the reached level. In the example it is 200 - (450 -
			// 375) = 125, so per is 62 and restNextExp is 75. restNextExp is clamped to 0 when exp
			// passes the last row.
			int hasExp = nextExp - (levelElement.total_exp - exp);//　今の経験値　今のレベルでの最大経験値 - 増加する経験値
			per = (int)(((float)hasExp / nextExp) * 100);
			_restNextExp = Mathf.Max((nextExp - hasExp),0);//今のレベルでMAXの経験値 - 今経験値
			// Below 100%, nowLv steps back to the reached level, 5 to 4 in the example. 100% or
			// more happens only when the loop stops at max_lv with exp at or past that row. There
			// the level is kept and shown as 0%.
			if(per < 100)
			{
				nowLv--;
			}
			else
			{
				per = 0;
			}

			m_ExpBar.sliderValue = per/100.0f;
			m_AfterLvLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.PET_LV_FORMAT), nowLv, per);
			// isLvMax is true whenever the previewed level reaches max_lv.
			_isLvMax = (nowLv >= masterData.max_lv);
		}
	}
}
