/*
 * Lists every guardian defined in the global data as a selectable bar and shows, for the chosen
 * one, each required item with its delivered and required amounts. Start first checks whether the
 * player is the guild leader or a sub-leader. ReloadInfo then loads the guardian count, the
 * delivery totals and the cage capacity. Bars are built only after that, because selecting the
 * first bar reads that data. SelectBar_Set turns the totals into the OK button's mode: deliver
 * while any item is short, summon once all are met. After either action the window reloads and
 * reselects the same bar so the counts refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Pt王の檻選択画面
/// </summary>
public class GuildGuardianEmployWindow : UiPanelControl
{
	[SerializeField]
	UILabel	m_LeftTitleLabel;				// 左下タイトル
	[SerializeField]
	UILabel	m_RightTitleLabel;				// 右下タイトル
	[SerializeField]
	UILabel	m_LeftDescLabel;				// 左説明文
	[SerializeField]
	UILabel	m_RightDescLabel;				// 右説明文
	[SerializeField]
	UILabel	m_CloseButtonLabel;				// 閉じるボタン
	[SerializeField]
	UILabel	m_OKButtonLabel;				// OKボタン
	[SerializeField]
	ScrollBarPanel	m_BarScrollPanel;		// 左側部分
	[SerializeField]
	ItemDescPanel	m_ItemDescPanel;		// 右側アイテムリスト部分
	[SerializeField]
	UISprite m_OKButtonSprite;
	[SerializeField]
	BoxCollider m_OKButtonCol;

	private List<GuildGuardianMobBar>	m_BarList;
	private GuildGuardianMobBar m_SelectBar;
	/// <summary>
	/// Blocks clicks and the back key until Start has finished, and while a click is being handled.
	/// </summary>
	private bool m_IsClickDisable;
	private GuardianDeliveData[] m_GuardianDeliveData;
	/// <summary>
	/// True when every required item of the selected guardian is fully delivered; it switches the
	/// OK button between summoning and delivering.
	/// </summary>
	private bool m_EmployEnable;
	/// <summary>
	/// Set when the player is the guild leader or a sub-leader; summoning also needs a free cage.
	/// </summary>
	private bool m_EmployUseFlag = false;

	/// <summary>
	/// True if any guardian the guild holds is in a state other than NOT_EMPLOYMENT; when false,
	/// the summon message gets extra lines.
	/// </summary>
	private bool m_IsAppointGuardian;
	/// <summary>
	/// The default cage count plus the bonus of the first cage facility found; compared against
	/// m_GuardianNum to find a free cage.
	/// </summary>
	private int  m_CageNum;
	private int  m_GuardianNum;
	UIFocusableComponent m_FocusCom;
	
	/// <summary>
	/// 生成
	/// </summary>
	public static GuildGuardianEmployWindow Create()
	{
		GuildGuardianEmployWindow window = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianEmployWindow").GetComponent<GuildGuardianEmployWindow>();
		return window;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		m_BarList = new List<GuildGuardianMobBar>();
		// デザイン反映
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0001);	// PT召喚価格表
		m_RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0006);	// 納品進捗
		m_LeftDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0007);		// 召喚価格表の説明
		m_RightDescLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0008);	// 納品進捗の説明
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0009);		// 召喚納品ボタン
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.BUTTON_0000);		// 閉じる
		// The OK button stays unclickable until a bar is selected and SelectBar_Set decides its
		// mode.
		m_OKButtonCol.enabled = false;
		m_IsClickDisable = true;
	}

	/// <summary>
	/// 破棄（戻る）
	/// </summary>
	void Delete()
	{
		m_BarScrollPanel.AllBarDestroy();
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// 表示非表示
	/// </summary>
	IEnumerator Start()
	{
		// ギルド情報
		CommonUtilBase.CreateConnectDialog();
		m_EmployUseFlag = false;
		yield return CommonApi.GetGuildInfoStart((guildinfo, member) =>
		{
			long player_no = PlayerController.inst.fieldPlayer.playerNo;
			// Leaders qualify directly; otherwise the player's own member entry must have
			// sub_leader_flg set to 1.
			if(guildinfo.leader_no == player_no)
				m_EmployUseFlag = true;
			else
			{
				GuildMemberInfo info = System.Array.Find(member, (GuildMemberInfo m) => { return player_no == m.charactor_no; });
				if(info.sub_leader_flg == 1)
					m_EmployUseFlag = true;
			}
		},
		0, true);
		CommonUtilBase.DeleteConnectDialog();

		// Must finish before the bars exist, because selecting bar 0 during creation reads
		// m_GuardianDeliveData and the cage counts.
		yield return ReloadInfo();
		
		if (m_BarList.Count == 0)
		{
			m_BarScrollPanel.CreateAndSetBar<GuildGuardianMobBar>(
				(bar, idx) =>
				{
					bar.gameObject.name = "Bar";
					bar.SetParameter(GlobalResources.GLOBAL_RESOURCES.guildGuardianData.elements[idx]);
					// The first bar is selected as soon as it is built, so the item panel is
					// filled from the start.
					if(idx == 0)
						SelectBar_Set(bar);
				},
				(list) =>
				{
					m_BarList = list;
				},
				GlobalResources.GLOBAL_RESOURCES.guildGuardianData.elements.Length,
				GuildGuardianMobBar.ResPath, 
				this);
		}

		// Routes clicks on the buttons' parent objects to OnChildClick.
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
	/// ボタン押下時の挙動
	/// </summary>
	IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;


		// Dispatches on the clicked object's name, so the button parents must be named CloseButton
		// and OKButton; bars are renamed Bar when created.
		switch(component.name)
		{
			// 閉じるボタン
			case "CloseButton":
				Delete();
				yield break;
			// OKボタン
			case "OKButton":
				// Started without waiting, so the click flag is cleared at once; ClickOkButton
				// keeps the window deactivated while it runs.
				CommonUtilBase.StartCoroutine(ClickOkButton());
			break;
			// モブ選択
			case "Bar":
				GuildGuardianMobBar bar = component.GetComponent<GuildGuardianMobBar>();
				if(bar != null)
				{
					SelectBar_Set(bar);
				}
			break;
		}
		
		m_IsClickDisable = false;
	}
	
	/// <summary>
	/// ゲージ選択するたびにデータ更新
	/// </summary>
	void SelectBar_Set(GuildGuardianMobBar bar)
	{
		SelectBar_Set(bar, false);
	}

	/// <summary>
	/// ゲージ選択するたびにデータ更新
	/// </summary>
	void SelectBar_Set(GuildGuardianMobBar bar, bool force)
	{
		// A repeat click on the current bar does nothing unless forced, as after a delivery or
		// summon when the counts have changed.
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
		m_EmployEnable = false;

		if(m_SelectBar != null)
		{
			m_SelectBar.ChangeSelectColor();

			// 選択中のガーディアンの納品数
			var deliverDataList = new List<GuardianDeliveData>(); 
			// Keeps only the delivery records of this guardian; the fetched records cover every
			// guardian of the guild.
			for(int i = 0; i < m_GuardianDeliveData.Length; i++)
			{
				if(m_GuardianDeliveData[i].guardian == m_SelectBar.GuardianElem.id)
				{
					deliverDataList.Add(m_GuardianDeliveData[i]);
				}
			}

			// Starts as fulfilled and is cleared by any item short of its amount.
			m_EmployEnable = true;
			for(int i = 0; i < m_SelectBar.GuardianElem.items.Length; i++)
			{
				// Slots with item number 0 are empty and skipped; items missing from the item
				// table are skipped too and cannot block summoning.
				if(m_SelectBar.GuardianElem.items[i].no == 0)
					continue;

				ItemElement elem = GlobalResources.GLOBAL_RESOURCES.itemData.find(m_SelectBar.GuardianElem.items[i].no);
				if(elem != null)
				{
					int count = 0; 
					if(deliverDataList.Count > 0)
					{
						// The first record with a matching item number supplies the count; with
						// none it stays 0.
						foreach(GuardianDeliveData deliverData in deliverDataList)
						{
							if(deliverData.item_no == elem.itemNo)
							{
								count = deliverData.amout;
								break;
							}
						}
					}

					// Example: 7 of 10 delivered adds a line ending in [7/10], and because 7 < 10
					// m_EmployEnable is cleared.
					m_ItemDescPanel.DescText += "・" + elem.jpName + string.Format(" [{0}/{1}]\n", count, m_SelectBar.GuardianElem.items[i].amount);

					if(count < m_SelectBar.GuardianElem.items[i].amount)
						m_EmployEnable = false;
				}
			}
		}

		if(m_EmployEnable)
		{
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0001);
			// 権限あり・檻に空きあり
			if(m_EmployUseFlag && m_CageNum > m_GuardianNum)
			{
				m_OKButtonCol.enabled = true;
				m_OKButtonLabel.color = Color.white;
				m_OKButtonSprite.color = Color.white;
			}
			else
			{
				m_OKButtonCol.enabled = false;
				m_OKButtonLabel.color = new Color32(121, 121, 121, 255);
				m_OKButtonSprite.color = new Color32(121, 121, 121, 255);
			}
		}
		else
		{
			// While items are short the button delivers, and every member may use it.
			m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0009);
			m_OKButtonCol.enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
		}
	}

	/// <summary>
	///ギルド情報更新
	/// </summary>
	IEnumerator ReloadInfo()
	{
		CommonUtilBase.CreateConnectDialog();
		// Reset before the requests, so a null response leaves no guardians and no appointment.
		m_IsAppointGuardian = false;
		m_GuardianNum = 0;
		yield return CommonApi.GuildGuardianGetInfo(
		data =>
		{
			if(data != null)
			{
				for(int i = 0; i < data.Length; ++i)
				{
					if(data[i].taking_state != GuardianData.TAKING_STATE.NOT_EMPLOYMENT)
					{
						m_IsAppointGuardian = true;
						break;
					}
				}
				
				// Counts every guardian returned, whatever its state, against the cage total.
				m_GuardianNum = data.Length;
			}
		});
		yield return CommonApi.GuildGuardianGetDelive(
			(data) =>
			{
				m_GuardianDeliveData = data;
			});
		// The default count is raised only by the first cage-type facility found in the list.
		m_CageNum = GuildGuardianWindow.GetCageDefaultNum();
		// ギルド施設情報を取得
		yield return CommonApi.GuildGuardianGetFacilityInfo(
		(datas) =>
		{
			if(datas == null) { return; }
			foreach(var data in datas)
			{
				GuildGuardianFacilityElement elem = GlobalResources.GLOBAL_RESOURCES.guildGuardianFacilityData.find(data.facility_no);
				if(elem == null)
				{
					continue;
				}
				if(elem.type == GuildGuardianFacilityElement.TYPE.CAGE)
				{
					m_CageNum += elem.value;
					break;
				}
			}
		});
		CommonUtilBase.DeleteConnectDialog();
	}
	
	/// <summary>
	///ボタン押下処理
	/// </summary>
	private IEnumerator ClickOkButton()
	{
		// Hidden while the delivery window, or the summon request and its message, run, so its own
		// buttons cannot be pressed.
		gameObject.SetActive(false);
		if(!m_EmployEnable)
		{
			var deliverWindow = GuildGuardianDeliverWindow.Create(m_SelectBar.GuardianElem);
			// Polls each frame until the delivery window reference compares equal to null.
			while(deliverWindow != null)
			{
				yield return null;
			}
		}
		else
		{
			GuardianGetData? guardianGetData = null;
			yield return CommonApi.GuildGuardianGet(data =>
			{
				guardianGetData = data;
			},
			m_SelectBar.GuardianElem.id);
			if(guardianGetData != null)
			{
				Monster mob = GlobalResources.GLOBAL_RESOURCES.monsterData.find(guardianGetData.Value.mob_no);
				if(mob != null)
				{
					var msg = string.Format(StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0019), mob.monster_jname);
					// m_IsAppointGuardian still holds the state from before this summon, because
					// ReloadInfo runs afterwards; [FF0000] is NGUI's red color tag for the final
					// line.
					if(!m_IsAppointGuardian)
					{
						msg += "\n"
							+ StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0020)
							+ "\n" + "[FF0000]" + StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0021);
					}
					yield return CommonApiBase.MessageBoxStart(() =>
					{
					}, 
					StringTable.GetStringTable(StringTable.TableData.GUARDIAN_DES_0001),
					msg,
					true);
				}
			}
			else
			{
				// No summon data came back, so a generic system message is shown.
				yield return CommonApiBase.MessageBoxStart(StringTable.SystemUI1, true);
			}
		}
		gameObject.SetActive(true);
		
		// Reloads the counts, then forces reselection of the same bar so its item lines and button
		// mode reflect the new state, and returns focus to it.
		yield return CommonUtilBase.StartCoroutine(ReloadInfo());
		SelectBar_Set(m_SelectBar, true);
		m_FocusCom.SelectObject(m_SelectBar.gameObject, false);
	}

	private void SetFocus()
	{
		// Focus order is all bars, then the close button, then the OK button; the cancel key jumps
		// to the close button.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.WRAP_X, this.gameObject);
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
