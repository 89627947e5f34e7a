/*
 * Shows one bar per facility type with the upgrade the guild can currently reach, and shows the
 * selected bar's description and progress percentage. ReloadInfo fetches the installed facilities
 * and the guild info, destroys and rebuilds every bar through BarInit, and forces selection of the
 * first bar. SelectBar_Set greys out the OK button once the installed facility's exp requirement
 * is met. The OK button opens the delivery window for the selected facility; after it closes, the
 * bars are rebuilt and focus is refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Pt王強化画面
/// </summary>
public class GuildGuardianFacilitiesWindow : UiPanelControl
{
	[SerializeField]
	UILabel	m_LeftTitleLabel;				// 左下タイトル
	[SerializeField]
	UILabel	m_RightTitleLabel;				// 右下タイトル
	[SerializeField]
	UILabel	m_LeftDescLabel;				// 左説明文
	[SerializeField]
	UILabel	m_CloseButtonLabel;				// 閉じるボタン
	[SerializeField]
	UILabel	m_OKButtonLabel;				// OKボタン
	[SerializeField]
	ScrollBarPanel	m_BarScrollPanel;		// 左側部分
	[SerializeField]
	ItemDescPanel	m_ItemDescPanel;		// 右側アイテムリスト部分
	[SerializeField]
	UILabel m_RightBarNameLabel;
	[SerializeField]
	UILabel m_RightBarExpLabel;
	[SerializeField]
	UISprite m_OKButtonSprite;
	[SerializeField]
	BoxCollider m_OKButtonCol;

	private bool m_IsClickDisable;
	/// <summary>
	/// Installed facilities from the server, each with a facility number and its contributed exp;
	/// BarInit and SelectBar_Set both search it.
	/// </summary>
	private FacilityData[] m_FacilityDatas;
	private List<GuildGuardianFacilitiesBar>	m_BarList;
	private GuildGuardianFacilitiesBar m_SelectBar;
	UIFocusableComponent m_FocusCom;

	
	/// <summary>
	/// 生成
	/// </summary>
	public static GuildGuardianFacilitiesWindow Create()
	{
		GuildGuardianFacilitiesWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianFacilitiesWindow").GetComponent<GuildGuardianFacilitiesWindow>();
		return window;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// デザイン反映
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_DES_0001);		//施設強化一覧
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0010);		// 施設証明部分(共有)
		m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_DES_0002);		//施設強化の説明
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_FACILITY_DES_0003);		// 納品部分(共有)
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_0000);
		m_IsClickDisable = true;

	}

	/// <summary>
	/// 破棄（戻る）
	/// </summary>
	void Delete()
	{
		m_BarScrollPanel.AllBarDestroy();
		m_BarList = null;
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 表示非表示
	/// </summary>
	IEnumerator Start()
	{
		// Bars are created inside ReloadInfo, so the button hooks and the focus list come after
		// it.
		yield return ReloadInfo();

		m_OKButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		m_IsClickDisable = false;

		SetFocus();
	}

	public override void OnBackKey()
	{
		if(m_IsClickDisable == false)
		{
			Delete();
		}
	}

	/// <summary>
	/// ボタン押下時の挙動
	/// </summary>
	public override void OnChildClick(GameObject component)
	{
		if(m_IsClickDisable == false)
			CommonUtilBase.StartCoroutine(OnClickTask(component));
	}

	/// <summary>
	///ボタン押下時の挙動
	/// </summary>
	IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;

		switch(component.name)
		{
			// 閉じるボタン
			case "CloseButton":
				Delete();
				yield break;
			// OKボタン
			case "OKButton":
			{
				// Waited for here, so clicks stay blocked until the delivery window closes and the
				// bars are rebuilt.
				yield return CommonUtilBase.StartCoroutine(ClickOkButton());
			}
			break;
			// 施設選択
			case "Bar":
				GuildGuardianFacilitiesBar bar = component.GetComponent<GuildGuardianFacilitiesBar>();
				if(bar != null)
				{
					SelectBar_Set(bar, false);
				}
			break;
		}
		
		m_IsClickDisable = false;
	}

	/// <summary>
	/// ゲージ選択するたびにデータ更新(更新データも考慮して選択状態を戻す)
	/// </summary>
	void SelectBar_Set(GuildGuardianFacilitiesBar bar, bool force)
	{
		if(force == false && m_SelectBar == bar)
		{
			return;
		}
		
		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeNormalColor();
		}
		
		m_SelectBar = bar;
		m_ItemDescPanel.DescText = string.Empty;

		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeSelectColor();

			m_RightBarNameLabel.text = m_SelectBar.NameLabel.text;
			m_ItemDescPanel.DescText = m_SelectBar.FacilityElem.text;
			m_RightBarExpLabel.text = string.Empty;
			// Guards the division. Example: 750 of 1000 exp shows 75%, 1200 shows 100% after the
			// cap, and integer division turns 999 of 1000 into 99%.
			if(m_SelectBar.FacilityElem.exp_long > 0)
			{
				long per = System.Math.Min(100, 100 * m_SelectBar.ExpLong / m_SelectBar.FacilityElem.exp_long);
				m_RightBarExpLabel.text = per.ToString() + "%";
			}
			
			if(m_FacilityDatas != null)
			{
				bool isMax = false;
				foreach(var data in m_FacilityDatas)
				{
					GuildGuardianFacilityElement info = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
					if(info == null)
					{
						continue;
					}
					// Matches only when the bar shows the installed facility itself; a bar showing
					// the next upgrade never matches, so its button stays enabled.
					if(info.no == m_SelectBar.FacilityElem.no)
					{
						isMax = (m_SelectBar.ExpLong >= info.exp_long);
						break;
					}
				}
				// Button state changes only when facility data was loaded.
				m_OKButtonCol.enabled = !isMax;
				m_OKButtonSprite.color = isMax ? (Color)new Color32(121, 121, 121, 255) : Color.white;
				m_OKButtonLabel.color = isMax ? (Color)new Color32(121, 121, 121, 255) : Color.white;
			}
		}
	}

	/// <summary>
	///ギルド情報更新
	/// </summary>
	IEnumerator ReloadInfo()
	{
		// Every reload starts from scratch: old bars are destroyed and all bars are rebuilt from
		// the fresh data.
		m_BarScrollPanel.AllBarDestroy();
		if(m_BarList != null)
		{
			m_BarList.Clear();
		}
		CommonUtilBase.CreateConnectDialog();
		// ギルド施設情報を取得
		yield return CommonApi.GuildGuardianGetFacilityInfo((datas) =>
		{
			m_FacilityDatas = datas;
		});

		//ギルドの情報を取得
		GuildInfo? guildInfo = null;
		yield return CommonApi.GetGuildInfoStart(
		(guild, member) =>
		{
			guildInfo = guild;
		},
		0, false, false, true);

		CommonUtilBase.DeleteConnectDialog();
		
		// One bar per type key in the facility dictionary, in the key collection's order; the bar
		// callback's idx indexes this array.
		int[] types = new int[GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.elementsTypeDictionary.Keys.Count];
		GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.elementsTypeDictionary.Keys.CopyTo(types, 0);
		
		// ゲージの組み立て
		m_BarScrollPanel.CreateAndSetBar<GuildGuardianFacilitiesBar>(
		(bar, idx) =>
		{
			BarInit(bar, types[idx], guildInfo);
		},
		(list) =>
		{
			m_BarList = list;
		},
		types.Length,
		GuildGuardianFacilitiesBar.ResPath, 
		this);
		//初期選択時もデータ更新
		if(m_BarList.Count > 0)
		{
			// Forced so the right panel and the button are always refreshed for the first bar
			// after a rebuild.
			SelectBar_Set(m_BarList[0], true);
		}
	}

	private IEnumerator ClickOkButton()
	{
		// Unity's bool conversion makes this false both when nothing is selected and when the bar
		// was destroyed.
		if(!m_SelectBar)
		{
			yield break;
		}
		gameObject.SetActive(false);
		var deliverWindow = GuildGuardianDeliverWindow.Create(m_SelectBar.FacilityElem, m_SelectBar.ExpLong);
		while(deliverWindow != null)
		{
			yield return null;
		}
		gameObject.SetActive(true);
		yield return CommonUtilBase.StartCoroutine(ReloadInfo());
		// The bars were rebuilt, so the focus list is replaced with the new bar objects.
		SetFocus();
	}

	/// <summary>
	/// バーの設定
	/// </summary>
	private void BarInit(GuildGuardianFacilitiesBar bar, int type, GuildInfo? guildInfo)
	{
		// Renamed so OnClickTask recognises clicks on it.
		bar.gameObject.name = "Bar";
		//指定のタイプのインスタンスの取得
		List<GuildGuardianFacilityElement> elem_array = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.GetListFromType(type);
		
		//施設情報から現在設置されている施設を探す
		long capability_exp = 0;
		GuildGuardianFacilityElement now_elem = null;
		if(m_FacilityDatas != null)
		{
			// The first installed facility of this type gives the installed entry and the exp
			// contributed to it.
			foreach (var data in m_FacilityDatas)
			{
				GuildGuardianFacilityElement info = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
				if(info == null)
				{
					continue;
				}
				if(info.type == type) 
				{
					now_elem = info;
					capability_exp = data.exp_long;
					break;
				}
			}
		}
		
		//取得した施設に対しての貢献値が必要貢献値未満ならNULLへ
		if(now_elem != null)
		{
			// An installed entry whose exp has not reached its requirement counts as not
			// completed, so the first entry of the type becomes the candidate.
			if(capability_exp < now_elem.exp_long)
			{
				now_elem = null;
			}
		}
		
		//ギルドレベル条件を満たす最大のインスタンスの取得
		GuildGuardianFacilityElement elem = elem_array[0];
		if(now_elem != null)
		{
			elem = null;
			// With a completed entry, the candidate is the one after it in the list; if it is the
			// last entry, no candidate remains and the installed one is shown.
			for(int i=0; i<elem_array.Count-1; i++) 
			{
				if(now_elem.no == elem_array[i].no) 
				{
					elem = elem_array[i+1];
				}
			}
		}

		if(elem != null && guildInfo != null) 
		{
			// The candidate is dropped when the guild level is below its rank, or when it needs a
			// guild skill level the guild lacks.
			if(guildInfo.Value.lv < elem.rank) 
			{
				elem = null;
			} 
			else 
			{
				int guild_skill_lv = GuildSkillMenu.GetGuildSkillLevel(guildInfo.Value, elem.check_skill_type);
				if(elem.check_skill_lv > 0 && guild_skill_lv < elem.check_skill_lv) 
				{
					elem = null;
				}
			}
		}

		// 消化しきってる場合は、もとあったインスタンスをセット
		if(elem == null && now_elem != null) 
		{
			// Example: with entries A, B, C, B installed with its full 500 exp, and C needing rank
			// 5 in a level 4 guild, C is dropped and B is shown with 500 exp, which SelectBar_Set
			// treats as maxed.
			elem = now_elem;
		}
		
		// もし、ギルドスキルかギルドレベルが足りず表示しない場合、BARをACtive切る
		if(elem != null)
		{
			bar.SetParameter(elem, capability_exp);
		}
		else
		{
			//ここに入るということはギルドスキルかギルドレベルが足りない時
			bar.SetParameter(elem_array[0], capability_exp);
			bar.gameObject.SetActive(false);
		}
	}

	private void SetFocus()
	{
		// Created once; later rebuilds only swap the focus parts.
		if(m_FocusCom == null)
		{
			m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.WRAP_X, this.gameObject);
		}
		else
		{
			m_FocusCom.SetParts(GetFocusObjList(), true);
		}
		m_FocusCom.onCancelKeyAction = () => { m_FocusCom.SelectObject(m_CloseButtonLabel.transform.parent.gameObject, false); };
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		for(int i = 0; i < m_BarList.Count; i++)
		{
			focusObjList.Add(m_BarList[i].gameObject);
		}
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);
		focusObjList.Add(m_OKButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
