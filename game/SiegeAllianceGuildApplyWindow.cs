/*
 * Lists guilds with pending alliance requests, shows the selected guild's members ten per page,
 * and sends an accept or reject answer to the server. Awake builds a fixed pool of ten member bars
 * and sets up the page callback, the guild-bar click callback and focus. Start then loads the
 * request list, makes one guild bar per request and selects the first. Selecting a guild fetches
 * its members once and caches them by guild number, so later clicks reuse that array. The caller's
 * callback receives DECIDE after a successful answer and OK on every other exit, and the window
 * destroys itself each time.
 */
using UnityEngine;

public class SiegeAllianceGuildApplyWindow : UiPanelControl
{
	/// <summary>
	/// Size of the member bar pool and of one page; UpdateMemberBar maps page p to member indexes
	/// (p-1)*10 through (p-1)*10+9.
	/// </summary>
	private readonly int MAX_BAR_COUNT = 10;

	[SerializeField]
	private UILabel m_LeftTitleLabel;
	[SerializeField]
	private UILabel m_RightTitleLabel;

	[SerializeField]
	private UILabel m_EnterButtonLabel;
	[SerializeField]
	private UILabel m_BackButtonLabel;

	[SerializeField]
	private UILabel m_TextLabel;

	#region バー

	[SerializeField]
	private ScrollBarPanel_lambda m_GuildScrollBarPanel;

	private System.Collections.Generic.List<SiegeAllianceGuildBar> m_GuildBarList;
	private GameObject m_GuildBarPrefab;

	/// <summary>
	/// Currently highlighted guild bar; ClickGuildBar un-highlights it before highlighting the new
	/// one, so at most one bar is green.
	/// </summary>
	private SiegeAllianceGuildBar m_SelectBar;

	[SerializeField]
	private ScrollBarPanel_lambda m_MemberScrollBarPanel;

	[SerializeField]
	private BarPageControl m_BarPageCtrl;

	private System.Collections.Generic.List<SiegeAllianceGuildMemberBar> m_MemberBarList;
	private GameObject m_MemberBarPrefab;

	#endregion

	#region 情報

	private AllianceData[] m_AllianceData;
	/// <summary>
	/// Null until a guild is selected; Enter does nothing while it is null, and the answer task
	/// reads its guild number and name.
	/// </summary>
	private AllianceData? m_SelectAllianceData;

	private GuildMemberInfo[] m_SelectGuildMemInfo;
	/// <summary>
	/// Member arrays keyed by guild number, filled on the first selection of each guild;
	/// m_SelectGuildMemInfo points at the entry currently shown.
	/// </summary>
	private CompactDictionary<int, GuildMemberInfo[]> m_SelectedGuildMemInfos;

	#endregion

	private SpringPosition m_SpringPos;

	private System.Action<GameConstants.WindowResult> m_Result;

	private UIFocusableComponent m_FocusCom;


	#region 生成

	public static SiegeAllianceGuildApplyWindow Create(System.Action<GameConstants.WindowResult> res)
	{
		var root = CommonApiBase.CreateUi("UI Root (2D)", "ui/SiegeWindow/SiegeAllianceGuildApplyWindow");
		var window = root.GetComponent<SiegeAllianceGuildApplyWindow>();
		window.m_Result = res;
		return window;
	}

	#endregion

	protected override void Awake()
	{
		base.Awake();

		m_GuildBarList = new System.Collections.Generic.List<SiegeAllianceGuildBar>();
		m_GuildBarPrefab = (GameObject)Resources.Load("ui/SiegeWindow/SiegeAllianceGuildSearchBar");

		m_MemberBarList = new System.Collections.Generic.List<SiegeAllianceGuildMemberBar>();
		m_MemberBarPrefab = (GameObject)Resources.Load("ui/SiegeWindow/SiegeAllianceGuildMemberBar");

		m_SelectedGuildMemInfos = new CompactDictionary<int, GuildMemberInfo[]>();

		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_LIST_TITLE);
		m_EnterButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_ENTER);
		m_BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.COMMON_BACK);
		m_TextLabel.text = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_TEXT);

		// Built once here and reused for every page and every guild, so paging only toggles and
		// refills these ten objects.
		CreateMemberBar();

		// ページ戻しボタンを押したときコールバック
		m_BarPageCtrl.UpdateFunc = (int page) => { UpdateMemberBar(); };

		// バー押下のコールバック
		m_GuildScrollBarPanel.BarClickFunc = (GameObject bar) => { ClickGuildBar(bar); };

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

		// Cleared so that the first bar created below counts as the default selection.
		m_SelectAllianceData = null;

		yield return CommonApi.SiegeGetAppList((AllianceData[] allianceList) =>
		{
			m_AllianceData = allianceList;
		});

		// m_AllianceData is assigned only inside the callback above, so this loop needs
		// SiegeGetAppList to have called it before the yield returns.
		for (int i = 0; i < m_AllianceData.Length; i++)
		{
			var barObject = CommonApiBase.CreateUi(m_GuildScrollBarPanel.BarRoot.gameObject, m_GuildBarPrefab);
			if (barObject != null)
			{
				var bar = barObject.GetComponent<SiegeAllianceGuildBar>();
				var content = barObject.gameObject.AddComponent<UIDragPanelContents>();
				content.draggablePanel = m_GuildScrollBarPanel.draggablePanel;

				barObject.transform.SetLocalPosZ(0f);
				bar.SetInfo(m_AllianceData[i]);
				// Clears the request count that SetInfo just wrote, leaving the count label blank
				// on this screen.
				bar.MemberNum = string.Empty;
				m_GuildBarList.Add(bar);
				// ClickGuildBar starts SelectExecTask, which sets m_SelectAllianceData before its
				// first yield, so only the first created bar is selected; its member fetch runs
				// alongside the rest of this loop.
				m_GuildScrollBarPanel.AddBar(barObject);

				// 選択中のギルドは1つ目をデフォルトにする
				if (m_SelectAllianceData == null)
					ClickGuildBar(barObject);
			}
		}
		m_GuildScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();

		// Focus parts are rebuilt now that the guild bars exist; the list built in Awake held only
		// the buttons, the member bars and the page controls.
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	private void CreateMemberBar()
	{
		for (var i = 0; i < MAX_BAR_COUNT; i++)
		{
			var bar = CommonApiBase.CreateUi(m_MemberScrollBarPanel.BarRoot.gameObject, m_MemberBarPrefab).GetComponent<SiegeAllianceGuildMemberBar>();
			// UIDragPanelContents forwards drags on the bar to the scroll panel, so the list still
			// scrolls when a drag starts on a bar.
			var content = bar.gameObject.AddComponent<UIDragPanelContents>();
			content.draggablePanel = m_MemberScrollBarPanel.draggablePanel;

			bar.transform.SetLocalPosZ(0f);
			m_MemberScrollBarPanel.AddBar(bar.gameObject);
			bar.gameObject.SetActive(false);
			m_MemberBarList.Add(bar);
		}
		m_MemberScrollBarPanel.BarRoot.Reposition();
	}

	private void UpdateMemberBar()
	{
		// NowPage is 1-based. With 23 members, page 3 gives top 20: slots 0 to 2 show members 20
		// to 22 and slots 3 to 9 are hidden. An empty array hides every slot.
		var top = ((m_BarPageCtrl.NowPage - 1) * MAX_BAR_COUNT);
		for (var i = 0; i < MAX_BAR_COUNT; i++)
		{
			var idx = (top + i);
			if (idx < m_SelectGuildMemInfo.Length)
			{
				m_MemberBarList[i].gameObject.SetActive(true);
				m_MemberBarList[i].MemberInfo = m_SelectGuildMemInfo[idx];
			}
			else
			{
				m_MemberBarList[i].gameObject.SetActive(false);
			}
		}
		m_MemberScrollBarPanel.ScrollReset();
	}

	private void ClickGuildBar(GameObject barObject)
	{
		if (barObject == null)
			return;

		var bar = barObject.GetComponent<SiegeAllianceGuildBar>();
		if (bar == null)
			return;

		if (m_SelectBar != null)
			m_SelectBar.ChangeColor(false);

		bar.ChangeColor(true);
		m_SelectBar = bar;

		StartCoroutine(SelectExecTask(bar));
	}

	private System.Collections.IEnumerator SelectExecTask(SiegeAllianceGuildBar bar)
	{
		// Finds the request by guild number. If none matches, m_SelectAllianceData keeps its
		// earlier value, and the HasValue check below stops only when that value is still null.
		for (int i = 0; i < m_AllianceData.Length; i++)
		{
			if (m_AllianceData[i].guild_no == bar.GuildNo)
			{
				m_SelectAllianceData = m_AllianceData[i];
				break;
			}
		}

		if (!m_SelectAllianceData.HasValue)
			yield break;

		m_RightTitleLabel.text = m_SelectAllianceData.Value.guild_name;

		// A cached guild is reused with no server call and no connect dialog.
		if (m_SelectedGuildMemInfos.ContainsKey(m_SelectAllianceData.Value.guild_no))
		{
			m_SelectGuildMemInfo = m_SelectedGuildMemInfos[m_SelectAllianceData.Value.guild_no];
		}
		else
		{
			CommonUtilBase.CreateConnectDialog();

			var guildNo = m_SelectAllianceData.Value.guild_no;
			yield return CommonApi.GetGuildInfoStart((GuildInfo info, GuildMemberInfo[] members) =>
			{
				// Stored under the guild number, so later clicks on this guild take the cached
				// branch.
				if (!m_SelectedGuildMemInfos.ContainsKey(guildNo))
					m_SelectedGuildMemInfos.Add(guildNo, members);
			}, guildNo, true, false, false);

			CommonUtilBase.DeleteConnectDialog();

			if (m_SelectAllianceData.Value.guild_no != guildNo || !m_SelectedGuildMemInfos.ContainsKey(guildNo))
				yield break;
			m_SelectGuildMemInfo = m_SelectedGuildMemInfos[guildNo];
		}

		// Every new selection restarts at page 1 before the pool is refilled.
		m_BarPageCtrl.CalcMaxPage(m_SelectGuildMemInfo.Length, MAX_BAR_COUNT);
		m_BarPageCtrl.NowPage = 1;
		UpdateMemberBar();
	}

	private System.Collections.IEnumerator AllianceApplyAnswerTask(bool answer)
	{
		CommonUtilBase.CreateConnectDialog();

		// The server receives 1 for accept and -1 for reject. The dialog's yes/no result arrives
		// here as answer, so either choice sends an answer.
		var ans_no = answer ? 1 : -1;
		// Stays NET_ERR if the callback never runs, which leads to the generic error message.
		var result = ServerApiResult.NET_ERR;
		yield return CommonApi.SiegeAnsAppRes((ServerApiResult res) =>
		{
			result = res;
		}, ans_no, m_SelectAllianceData.Value.guild_no);

		CommonUtilBase.DeleteConnectDialog();

		// Hides this window while the result message shows; the message's callback reports to the
		// caller and destroys the window.
		gameObject.SetActive(false);
		if (result == ServerApiResult.SUCCESS)
		{
			var title = string.Empty;
			var text = string.Empty;
			if (answer)
			{
				title = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_ACCEPT_TITLE);
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_ACCEPT_TEXT), m_SelectAllianceData.Value.guild_name);
			}
			else
			{
				title = StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_REJECT_TITLE);
				text = string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_REJECT_TEXT), m_SelectAllianceData.Value.guild_name);
			}

			// Only a successful answer reports DECIDE; both failure branches report OK.
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.DECIDE);
					DestroyImmediate(gameObject);
				},
				title,
				text
			);
		}
		else if (result == ServerApiResult.NOT_FOUND)
		{
			// NOT_FOUND names the guild in its message; any other result gets a fixed error text.
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.OK);
					DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_ERROR_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_NOT_FOUND_TEXT), m_SelectAllianceData.Value.guild_name)
			);
		}
		else
		{
			OkWindowExec.Create(
				(bool res) =>
				{
					m_Result(GameConstants.WindowResult.OK);
					DestroyImmediate(gameObject);
				},
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_ERROR_TITLE),
				StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_ERROR_TEXT)
			);
		}
	}

	#region イベント

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	private System.Collections.IEnumerator OnClickTask(GameObject component)
	{
		// Dispatch is by GameObject name, and any other name does nothing.
		switch (component.name)
		{
			case "EnterButton":
				if (!m_SelectAllianceData.HasValue)
					yield break;

				// 許可確認
				YesNoExec.Create(
					(bool res) =>
					{
						// The dialog's answer is passed through unchanged: yes sends accept, no
						// sends reject.
						StartCoroutine(AllianceApplyAnswerTask(res));
					},
					StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_CONFIRM_TITLE),
					string.Format(StringTable.GetStringTable(StringTable.TableData.SIEGE_ALLIANCE_APPLY_CONFIRM_TEXT), m_SelectAllianceData.Value.guild_name)
				);
				break;

			case "BackButton":
				m_Result(GameConstants.WindowResult.OK);
				DestroyImmediate(gameObject);
				break;
		}

		yield break;
	}

	public override void OnBackKey()
	{
		if (OverlayUiPanelControl.isExist)
			return;

		m_Result(GameConstants.WindowResult.OK);
		DestroyImmediate(base.gameObject);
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
			// The button object is the label's parent, so cancel moves focus to the back button
			// instead of closing the window.
			m_FocusCom.SelectObject(m_BackButtonLabel.transform.parent.gameObject);
		};
	}

	private System.Collections.Generic.List<GameObject> GetFocusObjList()
	{
		// The order here sets focus order: guild bars, Enter, Back, then all ten member bars
		// whether hidden or not, then the page controls.
		var list = new System.Collections.Generic.List<GameObject>();

		// ギルドBarリスト
		foreach (var guildBar in m_GuildBarList)
		{
			list.Add(guildBar.gameObject);
		}

		// 参加ボタン、戻るボタン
		list.Add(m_EnterButtonLabel.transform.parent.gameObject);
		list.Add(m_BackButtonLabel.transform.parent.gameObject);

		// ギルドメンバーBarリスト
		foreach (var memberBar in m_MemberBarList)
		{
			list.Add(memberBar.gameObject);
		}
		list.AddRange(m_BarPageCtrl.GetFocusObjList());

		return list;
	}

	#endregion
}
