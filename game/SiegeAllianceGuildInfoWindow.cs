/*
 * Shows one allied guild's members ten per page and lets the leader end the alliance. Create
 * passes the guild and alliance numbers through Init. Awake builds the bar pool and focus, and
 * Start loads the guild's info and members from the server, titles the window with the guild name
 * and shows page 1. Ending the alliance asks for confirmation, calls the server, shows the outcome
 * and reports RETRY to the caller whatever the result, while Back reports OK.
 */
using UnityEngine;

public class SiegeAllianceGuildInfoWindow : UiPanelControl
{
	private readonly int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel m_TitleLabel;

	#region バー

	[SerializeField]
	private ScrollBarPanel_lambda m_ScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private System.Collections.Generic.List<SiegeAllianceGuildMemberBar> m_BarList;
	private GameObject m_BarPrefab;
	#endregion

	[SerializeField]
	private UILabel m_AllianceReleaseButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;

	#region 本体情報
	/// <summary>
	/// Set by Init; Awake never reads it, only Start's coroutine and the release task do.
	/// </summary>
	private int m_GuildNo;
	/// <summary>
	/// Filled by InfoUpdate. Its name is used for the title and in the confirm and not-found
	/// messages, so those need the load to have finished.
	/// </summary>
	private GuildInfo m_GuildInfo;
	private GuildMemberInfo[] m_GuildMemberInfo;

	private int m_AllianceNo;
	#endregion

	private System.Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;

	#region 生成

	public static SiegeAllianceGuildInfoWindow Create(System.Action<GameConstants.WindowResult> res, int guild_no, int alli_no)
	{
		var root = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildInfoWindow");
		var window = root.GetComponent<SiegeAllianceGuildInfoWindow>();
		window.Init(res, guild_no, alli_no);
		return window;
	}

	private void Init(System.Action<GameConstants.WindowResult> res, int guild_no, int alli_no)
	{
		m_Result = res;
		m_GuildNo = guild_no;
		m_AllianceNo = alli_no;
	}

	#endregion

	protected override void Awake()
	{
		base.Awake();

		m_BarList = new System.Collections.Generic.List<SiegeAllianceGuildMemberBar>();
		m_BarPrefab = (GameObject)Resources.Load("ui/SiegeWindow/SiegeAllianceGuildMemberBar");

		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_AllianceReleaseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_TITLE);

		CreateBar();

		// ページ戻しボタンを押したときコールバック
		m_BarPageCtrl.UpdateFunc = (int page) =>
		{
			UpdateBar();
		};

		// フォーカス設定
		SetFocus();
	}

	private System.Collections.IEnumerator Start()
	{
		yield return InfoUpdate();
	}

	private System.Collections.IEnumerator InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		// ギルド情報、メンバー情報
		yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] members) =>
		{
			m_GuildInfo = info;
			m_GuildMemberInfo = members;
		}, m_GuildNo, true, false, false);

		// Needs the callback to have run before the yield returns; m_GuildInfo and
		// m_GuildMemberInfo are assigned nowhere else.
		m_TitleLabel.text = m_GuildInfo.name;
		m_BarPageCtrl.CalcMaxPage(m_GuildMemberInfo.Length, MAX_BAR_COUNT);

		m_BarPageCtrl.NowPage = 1;
		UpdateBar();

		CommonUtilBase.DeleteConnectDialog();

		// Focus parts are refreshed after the load, replacing the set registered in Awake.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateBar()
	{
		for (var i = 0; i < MAX_BAR_COUNT; i++)
		{
			// The pool of ten bars is shared by all pages, and each bar also forwards drags to the
			// scroll panel.
			var bar = CommonApiBase.CreateUi(m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab).GetComponent<SiegeAllianceGuildMemberBar>();
			var content = bar.gameObject.AddComponent<UIDragPanelContents>();
			content.draggablePanel = m_ScrollBarPanel.draggablePanel;

			bar.transform.SetLocalPosZ(0f);
			m_ScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_BarList.Add(bar);
		}
		m_ScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateBar()
	{
		// Page 1 shows indexes 0 to 9 and page 2 shows 10 to 19. With 12 members, page 2 fills
		// slots 0 and 1 and hides slots 2 to 9.
		var top = ((m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT);
		for (var i = 0; i < MAX_BAR_COUNT; i++)
		{
			var idx = (top + i);
			if (idx < m_GuildMemberInfo.Length)
			{
				m_BarList[i].gameObject.SetActive(true);
				m_BarList[i].MemberInfo = m_GuildMemberInfo[idx];
			}
			else
			{
				m_BarList[i].gameObject.SetActive(false);
			}
		}
		m_ScrollBarPanel.ScrollReset();
	}

	// 砦を同盟対象外にする
	private System.Collections.IEnumerator AllianceReleaseTask()
	{
		CommonUtilBase.CreateConnectDialog();

		var result = ServerApiResult.NET_ERR;
		yield return CommonApi.SiegeAllianceRelease((ServerApiResult res) =>
		{
			// result stays NET_ERR if the callback never runs, which gives the generic error text.
			result = res;
		}, m_GuildNo, m_AllianceNo);

		CommonUtilBase.DeleteConnectDialog();

		// Hidden while the outcome message shows; the message's callback reports to the caller and
		// destroys the window.
		gameObject.SetActive(false);
		if (result == ServerApiResult.SUCCESS)
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					// All three outcomes report RETRY and use Destroy, which removes the object at
					// the end of the frame, unlike the DestroyImmediate used on the Back paths.
					m_Result(GameConstants.WindowResult.RETRY);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_SUCCESS_TEXT)
			);
		}
		else if (result == ServerApiResult.NOT_FOUND)
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.RETRY);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_NOT_ALLIANCE_TEXT), m_GuildInfo.name)
			);
		}
		else
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.RETRY);
					Destroy(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_ERROR_TEXT)
			);
		}
	}

	#region イベント

	public override void OnChildClick(GameObject component)
	{
		switch (component.name)
		{
			case "AllianceReleaseButton":
				// 同盟解除確認
				YesNoExec.Create(
					(bool res) =>
					{
						// Only yes starts the release; no just closes the dialog.
						if (res)
							StartCoroutine(AllianceReleaseTask());
					},
					StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_TITLE),
					string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_RELEASE_CONFIRM_TEXT), m_GuildInfo.name)
				);
				break;

			case "BackButton":
				m_Result(GameConstants.WindowResult.OK);
				DestroyImmediate(gameObject);
				break;
		}
	}

	public override void OnBackKey()
	{
		// The back key does nothing while OverlayUiPanelControl.isExist is true; otherwise it
		// closes the window like the Back button.
		if (OverlayUiPanelControl.isExist)
			return;

		m_Result(GameConstants.WindowResult.OK);
		DestroyImmediate(gameObject);
	}

	#endregion

	#region フォーカス

	private void SetFocus()
	{
		// 生成
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.KEY_ONLY, gameObject);

		// キャンセルキー押下時の動作を設定
		m_FocusCom.onCancelKeyAction = () =>
		{
			// Cancel only moves focus to the back button (the label's parent); it does not close
			// the window.
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject);
		};
	}

	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		// Focus order here: member bars, page controls, release button, back button.
		var list = new System.Collections.Generic.List<GameObject>();

		foreach (var bar in m_BarList)
		{
			list.Add(bar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());

		list.Add(m_AllianceReleaseButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);

		return list;
	}

	#endregion
}
