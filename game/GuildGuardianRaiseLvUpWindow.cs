/*
 * Asks whether to spend the guild's points to raise a guardian one level, and sends the request
 * when the player confirms. Create records the guardian's uid and Awake fills the labels while
 * keeping the Yes button inactive. Start loads the guild's points and the guardian list, works out
 * what the next level costs, and enables Yes only if the points cover it. A Yes click hides the
 * window, calls the server, shows the outcome and destroys the window, while No or the back key
 * just closes it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GuildGuardianRaiseLvUpWindow : UiPanelControl
{
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_Msg1Label;
	[SerializeField] private UILabel m_Msg2Label;
	[SerializeField] private UILabel m_FrameLabel;
	[SerializeField] private UILabel m_YesButtonLabel;
	[SerializeField] private UILabel m_NoButtonLabel;
	[SerializeField] private BoxCollider m_Col;
	[SerializeField] private UISprite m_YesButtonSprite;
	[SerializeField] private BoxCollider m_YesButtonCol;

	private bool m_IsClickDisable;
	private long m_GuildPoint;
	private long m_UID;
	private GuardianData[] m_GuardianData;
	/// <summary>
	/// Null until Start finds the guardian whose uid matches m_UID, and stays null if there is no
	/// match.
	/// </summary>
	private GuardianData? m_SelectGuardianData;
	private bool m_LvUpEnable = false;
	private int m_Level;
	
	public static GuildGuardianRaiseLvUpWindow Create(long uid)
	{
		GameObject create = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGuardianRaiseLvUpWindow");
		GuildGuardianRaiseLvUpWindow window = create.GetComponent<GuildGuardianRaiseLvUpWindow>();
		window.m_UID = uid;
		return window;
	}

	protected override void Awake()
	{
		base.Awake();
		m_TitleLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUp);
		m_Msg1Label.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUpUsePoint);
		m_Msg2Label.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUpQuestion);
		m_FrameLabel.text = string.Empty;
		m_YesButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUp);
		m_NoButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ButtonClose);
		// Kept off until Start has checked the cost, so Yes cannot be pressed while data is still
		// loading.
		m_YesButtonCol.enabled = false;

		// Sized to twice the UI root's width and height so it reaches past the visible area on
		// every side.
		m_Col.size = new Vector3(GameSystemBase.UIRootWidth * 2, GameSystemBase.UIRootHeight * 2, 1.0f);

		Vector3 pos = gameObject.transform.position;
		pos.z = -600.0f * gameObject.transform.lossyScale.z;
		gameObject.transform.position = pos;
	}

	private void Delete()
	{
		Destroy(gameObject);
	}

	private IEnumerator Start()
	{
		CommonUtilBase.CreateConnectDialog();
		yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] menbers) =>
		{
			m_GuildPoint = info.deliveryPoint;
		}, 0, false);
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
		CommonUtilBase.DeleteConnectDialog();
		m_LvUpEnable = false;
		if (m_SelectGuardianData != null)
		{
			GuardianLevelsElement find = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.find(m_SelectGuardianData.Value.exp);
			if (find != null)
			{
				m_Level = find.level;
				GuardianLevelsElement find2 = GlobalResources.GLOBAL_RESOURCES.guardianLevelsData.findFromLevel(find.level + 1);
				if (find2 != null)
				{
					// The cost is the next level's exp threshold minus the current exp. With exp
					// 450 and a threshold of 600 the label shows 150, and Yes is enabled only if
					// the guild has at least 150 points. At the top level findFromLevel yields
					// null, so the label stays empty and Yes stays off.
					int diffExp = find2.exp - m_SelectGuardianData.Value.exp;
					m_FrameLabel.text = "Lv" + find.level + " " + StringTable.GetStringTable(StringTable.TableData.GuildGuardianRequiredAmount) + CommonUtil.GetTextOfMoneyAmount(diffExp, false);
					m_LvUpEnable = m_GuildPoint >= diffExp;
				}
			}
		}
		if (!m_LvUpEnable)
		{
			m_YesButtonCol.enabled = false;
			m_YesButtonSprite.color = new Color32(121, 121, 121, 255);
			m_YesButtonLabel.color = new Color32(121, 121, 121, 255);
		}
		else
		{
			m_YesButtonCol.enabled = true;
			m_YesButtonSprite.color = Color.white;
			m_YesButtonLabel.color = Color.white;
		}

		List<GameObject> disabledfocusobjs = new List<GameObject>();
		disabledfocusobjs.Add(m_YesButtonLabel.transform.parent.gameObject);
		disabledfocusobjs.Add(m_NoButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(disabledfocusobjs.ToArray(), UIFocusableComponent.OperationMode.CONTINUOUS_PRESS, gameObject);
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
			// Started through CommonUtilBase rather than on this component, because ClickYesButton
			// deactivates this object and Unity stops coroutines hosted on an inactive object.
			CommonUtilBase.StartCoroutine(OnClickTask(component));
		}
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		m_IsClickDisable = true;
		switch (component.name)
		{
		case "NoButton":
			Delete();
			break;
		case "YesButton":
			yield return CommonUtilBase.StartCoroutine(ClickYesButton());
			break;
		default:
			m_IsClickDisable = false;
			break;
		}
	}

	private IEnumerator ClickYesButton()
	{
		gameObject.SetActive(false);
		// Starts as a connection error, so a call that never invokes the callback is reported as a
		// failure.
		ServerApiResult result = ServerApiResult.RESULT_CONNECTION_ERROR;
		yield return CommonApi.GuildGuardianLvUp((ServerApiResult res) =>
		{
			result = res;
		}, m_UID);
		if (result == ServerApiResult.RESULT_OK)
		{
			// The title shows the old and new level, for example (4->5) when m_Level is 4. m_Level
			// was read in Start, before the server call.
			yield return CommonApiBase.MessageBoxStart(() =>
			{
			}, StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUp) + "(" + m_Level.ToString() + "->" + (m_Level + 1).ToString() + ")", StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUpDone), true);
		}
		else
		{
			yield return CommonApiBase.MessageBoxStart(() =>
			{
			}, StringTable.GetStringTable(StringTable.TableData.GuildGuardianLevelUp), StringTable.SystemUI1, true);
		}
		gameObject.SetActive(true);
		Delete();
	}
}
