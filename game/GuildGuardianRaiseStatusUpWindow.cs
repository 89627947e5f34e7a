/*
 * Lets the player spread a guardian's unspent status points over six stats with a preview of each,
 * then confirms and sends the allocation. Start loads guardian and facility data, computes free
 * points as the level's point total minus the points already placed, and fills six bars with
 * placed points and a preview value. When points change, UpdateStatusPt and ChangeStatusPoint
 * recount free points from the bars and enable OK once at least one is placed. ClickOKButton may
 * check the allocation with the server, opens GuildGuardianRaiseConfirmWindow, waits for it to
 * close and sends the change if accepted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GuildGuardianRaiseStatusUpWindow : StatusUpWindowBase
{

	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private UILabel m_StatusPointLabel;
	[SerializeField] private UILabel m_StatusPointNumLabel;
	[SerializeField] private UILabel m_HPLabel;
	[SerializeField] private UILabel m_ATKLabel;
	[SerializeField] private UILabel m_MATKLabel;
	[SerializeField] private UILabel m_DEFLabel;
	[SerializeField] private UILabel m_MDEFLabel;
	[SerializeField] private UILabel m_CRILabel;
	[SerializeField] private StatusUpBar m_HpBar;
	[SerializeField] private StatusUpBar m_AtkBar;
	[SerializeField] private StatusUpBar m_MatkBar;
	[SerializeField] private StatusUpBar m_DefBar;
	[SerializeField] private StatusUpBar m_MdefBar;
	[SerializeField] private StatusUpBar m_CriBar;
	[SerializeField] private UISprite m_OKButtonSprite;
	[SerializeField] private BoxCollider m_OKButtonCol;

	private bool m_IsClickDisable;
	private long m_UID;
	private GuardianData[] m_GuardianData;
	/// <summary>
	/// Copy of the entry in m_GuardianData that matches m_UID. When nothing matches it stays null
	/// and the bars are never filled.
	/// </summary>
	private GuardianData? m_SelectGuardianData;
	private string m_MobName = string.Empty;
	/// <summary>
	/// Points placed in each stat when the window opened, read from the server data and used as
	/// each bar's starting value.
	/// </summary>
	private int m_DefaultHp;
	private int m_DefaultAtk;
	private int m_DefaultMatk;
	private int m_DefaultDef;
	private int m_DefaultMdef;
	private int m_DefaultCri;
	private int m_Level;
	/// <summary>
	/// Free points at opening; ChangeStatusPoint compares the current count against this to tell
	/// whether the player has placed any.
	/// </summary>
	private int m_DefaultStatusPoint;
	private FacilityData[] m_FacilityDatas;
	private UIFocusableComponent m_FocusCom;

	public static GuildGuardianRaiseStatusUpWindow Create(long uid)
	{
		GameObject create = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseStatusUpWindow");
		GuildGuardianRaiseStatusUpWindow window = create.GetComponent<GuildGuardianRaiseStatusUpWindow>();
		window.m_UID = uid;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		// Each bar gets a reference back to this window, and the same six bars go into the base
		// class's m_BarList in the order HP, ATK, MATK, DEF, MDEF, CRI.
		m_HpBar.StUpWindow = this;
		m_AtkBar.StUpWindow = this;
		m_MatkBar.StUpWindow = this;
		m_DefBar.StUpWindow = this;
		m_MdefBar.StUpWindow = this;
		m_CriBar.StUpWindow = this;
		m_BarList = new List<StatusUpBar>();
		m_BarList.Add(m_HpBar);
		m_BarList.Add(m_AtkBar);
		m_BarList.Add(m_MatkBar);
		m_BarList.Add(m_DefBar);
		m_BarList.Add(m_MdefBar);
		m_BarList.Add(m_CriBar);

		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianAssignStatusPoint);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianStatusUp);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.Close);
		m_StatusPointLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianStatusPoint);
		m_HPLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusHp);
		m_ATKLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusPhysicalAttack);
		m_MATKLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusMagicAttack);
		m_DEFLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusPhysicalDefense);
		m_MDEFLabel.text = StringTable.GetStringTable(StringTable.TableData.StatusMagicDefense);
		m_CRILabel.text = StringTable.GetStringTable(StringTable.TableData.StatusCritical);
		m_StatusPointNumLabel.text = string.Empty;
		// STATUS_CAP comes from the level table's maximum status point value, not from this
		// guardian's own level.
		STATUS_CAP = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.getMaxStatusPoint();
	}

	private void Delete()
	{
		Destroy(gameObject);
	}

	private IEnumerator Start()
	{
		// The window is shifted 5000 units along x while data loads. It is moved back to pos at
		// the end of Start whether or not the guardian was found.
		Vector3 pos = gameObject.transform.localPosition;
		Vector3 tmp_pos = pos;
		tmp_pos.x += 5000;
		gameObject.transform.localPosition = tmp_pos;

		CommonUtilBase.CreateConnectDialog();
		m_SelectGuardianData = null;
		yield return CommonApi.GuildGuardianGetInfo((GuardianData[] data) =>
		{
			m_GuardianData = data;
			for (int i = 0; i < m_GuardianData.Length; i++)
			{
				if (m_GuardianData[i].uid == m_UID)
				{
					m_SelectGuardianData = m_GuardianData[i];
					break;
				}
			}
		});
		yield return CommonApi.GuildGuardianGetFacilityInfo((FacilityData[] datas) =>
		{
			m_FacilityDatas = datas;
		});
		CommonUtilBase.DeleteConnectDialog();
		if (m_SelectGuardianData != null)
		{
			Monster monst = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_SelectGuardianData.Value.mob_no);
			if (monst != null)
			{
				m_MobName = monst.monster_jname;
			}

			// When there is no growth entry for this monster, a newly constructed element is used
			// so the preview formulas below still have an object to read.
			GuildGuardianInfoListElement growth = GlobalResources.GLOBAL_RESOURCES.guildGuardianInfoListData.find(m_SelectGuardianData.Value.mob_no);
			if (growth == null)
			{
				growth = new GuildGuardianInfoListElement();
			}

			GuardianLevelsElement guardianLevels = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(m_SelectGuardianData.Value.exp);
			if (guardianLevels != null)
			{
				m_Level = guardianLevels.level;
				m_DefaultHp = m_SelectGuardianData.Value.mhp;
				m_DefaultAtk = m_SelectGuardianData.Value.atk;
				m_DefaultMatk = m_SelectGuardianData.Value.matk;
				m_DefaultDef = m_SelectGuardianData.Value.def;
				m_DefaultMdef = m_SelectGuardianData.Value.mdef;
				m_DefaultCri = m_SelectGuardianData.Value.cri;

				// Free points are the level's total minus the points already placed: a total of 30
				// with stats 10+5+5+4+3+1=28 leaves 2. A negative result is clamped to 0, and the
				// value is narrowed to short for currentStatusPt.
				int stusReinforcement = (m_SelectGuardianData.Value.mhp + m_SelectGuardianData.Value.atk + m_SelectGuardianData.Value.matk + m_SelectGuardianData.Value.def + m_SelectGuardianData.Value.mdef + m_SelectGuardianData.Value.cri);
				int earnStatusPoint = guardianLevels.point - stusReinforcement;
				if(earnStatusPoint < 0)
				{
					earnStatusPoint = 0;
				}
				currentStatusPt = (short)earnStatusPoint;
				m_DefaultStatusPoint = earnStatusPoint;
			}

			// Each bar gets its placed points and a preview value: the monster's base stat plus
			// points times the growth rate, truncated to int. For example, base HP 1000 with 5
			// points and an hp growth of 20 gives 1100. CRI uses the monster's status_dex as its
			// base.
			if (monst != null)
			{
				m_HpBar.SetValue(m_DefaultHp, (int)(monst.status_mhp + (m_DefaultHp * growth.hp)));
				m_AtkBar.SetValue(m_DefaultAtk, (int)(monst.weapon_min_atk + (m_DefaultAtk * growth.atk)));
				m_MatkBar.SetValue(m_DefaultMatk, (int)(monst.weapon_min_magatk + (m_DefaultMatk * growth.matk)));
				m_DefBar.SetValue(m_DefaultDef, (int)(monst.protector_phydef + (m_DefaultDef * growth.def)));
				m_MdefBar.SetValue(m_DefaultMdef, (int)(monst.protector_magdef + (m_DefaultMdef * growth.mdef)));
				m_CriBar.SetValue(m_DefaultCri, (int)(monst.status_dex + (m_DefaultCri * growth.cri)));
			}

			ChangeStatusPoint();
		}
		// Focus is set even when no guardian was found, so the buttons can still take focus.
		SetFocus();
		gameObject.transform.localPosition = pos;
	}

	public override void OnBackKey()
	{
		if (!m_IsClickDisable)
		{
			Delete();
		}
	}

	public override void OnChildClick(GameObject component)
	{
		if (!m_IsClickDisable)
		{
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}

	/// <summary>
	/// OK clears the click guard after ClickOKButton finishes, so the player can try again after a
	/// rejected check or a No answer. Close leaves it set because the window is destroyed.
	/// </summary>
	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		switch (component.name)
		{
		case "CloseButton":
			Delete();
			break;
		case "OKButton":
			yield return CommonUtilBase.StartCoroutine(ClickOKButton());
			m_IsClickDisable = false;
			break;
		default:
			m_IsClickDisable = false;
			break;
		}
		yield break;
	}

	/// <summary>
	/// Plus buttons are switched off when no free points remain and back on otherwise.
	/// ChangeStatusPoint then recounts from the bars and writes the label again.
	/// </summary>
	public override void UpdateStatusPt()
	{
		m_StatusPointNumLabel.text = currentStatusPt.ToString();
		if (currentStatusPt == 0)
		{
			AllOffPlusButton();
		}
		else
		{
			AllOnPlusButton();
		}
		ChangeStatusPoint();
	}

	private void ChangeStatusPoint()
	{
		GuardianLevelsElement guardianLevels = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(m_SelectGuardianData.Value.exp);
		if (guardianLevels != null)
		{

			// Same formula as in Start, but over the bars' current values, so each placed point
			// lowers the free count by one: a level total of 30 with bars summing to 29 leaves 1.
			int stusReinforcement = (m_HpBar.m_NowValue + m_AtkBar.m_NowValue + m_MatkBar.m_NowValue + m_DefBar.m_NowValue + m_MdefBar.m_NowValue + m_CriBar.m_NowValue);
			int earnStatusPoint = guardianLevels.point - stusReinforcement;
			if (earnStatusPoint < 0)
			{
				earnStatusPoint = 0;
			}
			currentStatusPt = (short)earnStatusPoint;
		}
		m_StatusPointNumLabel.text = currentStatusPt.ToString();


		// With 8 free points at opening and 5 now, OK is enabled. With 8 and 8, or with 0 at
		// opening, its collider is off and it is greyed.
		if (m_DefaultStatusPoint != 0 && m_DefaultStatusPoint > currentStatusPt)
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

	private IEnumerator ClickOKButton()
	{
		string proxy_status_text = null;
		// The server check runs only when the guardian carries status text. A failed check shows
		// an error and returns with the window still visible and the bar values unchanged.
		if (!string.IsNullOrEmpty(m_SelectGuardianData.Value.status_text))
		{
			ServerApiResult result = ServerApiResult.RESULT_CONNECTION_ERROR;
			yield return CommonApi.GuildGuardianStUpConfirm((ServerApiResult res, string text) =>
			{
				result = res;
				proxy_status_text = text;
			}, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue);

			if (result != ServerApiResult.RESULT_OK)
			{
				yield return CommonApiBase.MessageBoxStart(() =>
				{
				}, StringTable.GetStringTable(StringTable.TableData.GuildGuardianAssignStatusPoint), StringTable.SystemUI1, true);
				yield break;
			}
		}

		gameObject.SetActive(false);

		// Both the new totals from the bars and the guardian's original stat values are passed,
		// along with the facility data loaded in Start.
		string desc = GuildGuardianWindow.GetGuardianStatusString(proxy_status_text, m_SelectGuardianData.Value.mob_no, m_SelectGuardianData.Value.exp, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue, m_FacilityDatas, m_SelectGuardianData.Value.mhp, m_SelectGuardianData.Value.atk, m_SelectGuardianData.Value.matk, m_SelectGuardianData.Value.def, m_SelectGuardianData.Value.mdef, m_SelectGuardianData.Value.cri);

		bool isYes = false;
		GuildGuardianRaiseConfirmWindow window = GuildGuardianRaiseConfirmWindow.Create((bool res) =>
		{
			isYes = res;
		}, "Lv" + m_Level.ToString() + " " + m_MobName, desc);

		// GuildGuardianRaiseConfirmWindow destroys itself right after reporting, and a destroyed
		// Unity object compares equal to null, which ends this wait with isYes already set.
		while (window != null)
		{
			yield return null;
		}
		if (isYes)
		{
			CommonUtilBase.CreateConnectDialog();
			ServerApiResult result = ServerApiResult.RESULT_CONNECTION_ERROR;
			// Sends the same totals as the check, only after the player accepts. The window is
			// destroyed after the result message whether or not the server accepted.
			yield return CommonApi.GuildGuardianStUp((ServerApiResult res) =>
			 {
				 result = res;
			 }, m_UID, m_HpBar.m_NowValue, m_AtkBar.m_NowValue, m_MatkBar.m_NowValue, m_DefBar.m_NowValue, m_MdefBar.m_NowValue, m_CriBar.m_NowValue);
			CommonUtilBase.DeleteConnectDialog();
			string msg = StringTable.SystemUI1;
			if (result == ServerApiResult.RESULT_OK)
			{
				msg = StringTable.GetStringTable(StringTable.TableData.GuildGuardianStatusUpDone);
			}
			yield return CommonApiBase.MessageBoxStart(() =>
			{
			}, StringTable.GetStringTable(StringTable.TableData.GuildGuardianAssignStatusPoint), msg, true);
			Delete();
		}
		else
		{
			// On No the window comes back with the bars as they were, so the player can adjust
			// them and try again.
			gameObject.SetActive(true);
		}
	}

	private void SetFocus()
	{
		List<GameObject> disabledfocusobjs = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(disabledfocusobjs.ToArray(), UIFocusableComponent.OperationMode.CONTINUOUS_PRESS, gameObject);
		SetFocusLink();
		m_FocusCom.enableDisabledColMove = true;
	}

	private List<GameObject> GetFocusObjList()
	{
		List<GameObject> list = new List<GameObject>();
		list.Add(m_HpBar.PlusButtonObj);
		list.Add(m_HpBar.MinusButtonObj);
		list.Add(m_AtkBar.PlusButtonObj);
		list.Add(m_AtkBar.MinusButtonObj);
		list.Add(m_MatkBar.PlusButtonObj);
		list.Add(m_MatkBar.MinusButtonObj);
		list.Add(m_DefBar.PlusButtonObj);
		list.Add(m_DefBar.MinusButtonObj);
		list.Add(m_MdefBar.PlusButtonObj);
		list.Add(m_MdefBar.MinusButtonObj);
		list.Add(m_CriBar.PlusButtonObj);
		list.Add(m_CriBar.MinusButtonObj);
		list.Add(m_OKButtonCol.gameObject);
		list.Add(m_CloseButtonLabel.transform.parent.gameObject);
		return list;
	}

	/// <summary>
	/// Creates a focus component over the same objects, stores it in m_FocusCom, marks Close as the
	/// cancel target and wires explicit neighbours for every button.
	/// </summary>
	private void SetFocusLink()
	{
		GameObject okbutton = m_OKButtonCol.gameObject;
		GameObject closebutton = m_CloseButtonLabel.transform.parent.gameObject;
		List<GameObject> disabledfocusobjs = GetFocusObjList();
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(disabledfocusobjs.ToArray(), UIFocusableComponent.OperationMode.CONTINUOUS_PRESS, gameObject);
		m_FocusCom.disableDefaultMove = true;
		m_FocusCom.enableDisabledColMove = true;
		m_FocusCom.SetCancelButtonChange(closebutton);

		GameObject hpplus = m_HpBar.PlusButtonObj;
		GameObject hpminus = m_HpBar.MinusButtonObj;
		GameObject atkplus = m_AtkBar.PlusButtonObj;
		GameObject atkminus = m_AtkBar.MinusButtonObj;
		GameObject matkplus = m_MatkBar.PlusButtonObj;
		GameObject matkminus = m_MatkBar.MinusButtonObj;
		GameObject defplus = m_DefBar.PlusButtonObj;
		GameObject defminus = m_DefBar.MinusButtonObj;
		GameObject mdefplus = m_MdefBar.PlusButtonObj;
		GameObject mdefminus = m_MdefBar.MinusButtonObj;
		GameObject criplus = m_CriBar.PlusButtonObj;
		GameObject criminus = m_CriBar.MinusButtonObj;

		// Each entry names an item followed by four neighbours. The rows chain from HP down to
		// CRI, and each row's plus and minus buttons name each other in the last two slots. The OK
		// and Close buttons link the CRI row back to the top rows, so movement wraps around.
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(hpplus, closebutton, atkplus, hpminus, hpminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(hpminus, okbutton, atkminus, hpplus, hpplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(atkplus, hpplus, matkplus, atkminus, atkminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(atkminus, okbutton, matkminus, atkplus, atkplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(matkplus, atkplus, defplus, matkminus, matkminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(matkminus, atkminus, defminus, matkplus, matkplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(defplus, matkplus, mdefplus, defminus, defminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(defminus, matkminus, mdefminus, defplus, defplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(mdefplus, defplus, criplus, mdefminus, mdefminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(mdefminus, defminus, criminus, mdefplus, mdefplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(criplus, mdefplus, closebutton, criminus, criminus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(criminus, mdefminus, okbutton, criplus, criplus));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(okbutton, criminus, atkminus, closebutton, closebutton));
		m_FocusCom.AddItemLinkElem(new UIFocusableItemLinkElem(closebutton, criplus, atkplus, okbutton, okbutton));
	}
}
