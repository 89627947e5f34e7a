/*
 * Shows one team member's profile with buttons to send a friend request, remove the member, or go
 * back. One Create takes an already loaded profile and fills the labels at once; the other takes
 * member data and fetches the profile by char_no in a coroutine behind the connect dialog. The
 * removal button is hidden unless the caller marks the viewer as leader. Every exit reports to
 * result: T_CLOSE after a sent friend request or a removal the server answers with
 * OfficialPvPTeamDeleted, B_CLOSE otherwise.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OfficialPvProfileWindow : UiPanelControl
{
	[SerializeField] private UILabel LeftTitleLabel;
	[SerializeField] private UILabel RightTitleLabel;
	[SerializeField] private UILabel IDLabel;
	[SerializeField] private UILabel IDTextLabel;
	[SerializeField] private UILabel LevelLabel;
	[SerializeField] private UILabel LevelTextLabel;
	[SerializeField] private UILabel JobLabel;
	[SerializeField] private UILabel JobTextLabel;
	[SerializeField] private UILabel InspectionLabel;
	[SerializeField] private UILabel InspectionTextLabel;
	[SerializeField] private UILabel GuildLabel;
	[SerializeField] private UILabel GuildTextLabel;
	[SerializeField] private UILabel MessageLabel;
	[SerializeField] private UILabel MessageTextLabel;

	[SerializeField] private UILabel ApplyButtonLabel;
	[SerializeField] private UILabel ForcedLeaveButtonLabel;
	[SerializeField] private UILabel BackButtonLabel;
	[SerializeField] private GameObject ForcedLeaveButtonObj;

	/// <summary>
	/// Read by the friend request and removal for character_no and character_name.
	/// </summary>
	private GetCharacterProfileRespons.CharacterProfileInfo profile;
	private bool isLeader;
	/// <summary>
	/// Passed to OPvPForcedSecession together with the member and tournament_no.
	/// </summary>
	private string myTeamName = String.Empty;
	private int tournament_no;
	private UIFocusableComponent m_FocusCom;
	/// <summary>
	/// Invoked without a null check on every exit, so both Create overloads need a non-null
	/// callback.
	/// </summary>
	private Action<GameConstants.WindowResult> result;

	public static OfficialPvProfileWindow Create(Action<GameConstants.WindowResult> res, GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvProfileWindow").GetComponent<OfficialPvProfileWindow>();
		ui.Init(res, prof, teamName, _isLeader, in_tournament_no);
		return ui;
	}

	/// <summary>
	/// Init starts the profile fetch as a coroutine; the returned Coroutine is not kept, so the
	/// window is returned before the labels are filled.
	/// </summary>
	public static OfficialPvProfileWindow Create(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
	{
		var ui = CommonApiBase.CreateUi("UI Root (2D)", "ui/OfficialPvWindow/OfficialPvProfileWindow").GetComponent<OfficialPvProfileWindow>();
		ui.Init(res, data, teamName, _isLeader, in_tournament_no);
		return ui;
	}

	private void Init(Action<GameConstants.WindowResult> res, GetCharacterProfileRespons.CharacterProfileInfo prof, string teamName, bool _isLeader, int in_tournament_no)
	{
		result = res;
		profile = prof;
		isLeader = _isLeader;
		myTeamName = teamName;
		tournament_no = in_tournament_no;
		LeftTitleLabel.text = profile.character_name;
		// Group separators are added, e.g. 1234567 shows as "1,234,567"; the fetching path uses
		// plain ToString and shows "1234567".
		IDLabel.text = String.Format("{0:#,0}", profile.character_no);
		LevelLabel.text = profile.level.ToString();
		JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(profile.job_no);
		GuildLabel.text = profile.guild_name;
		MessageLabel.text = profile.message;
		// The amount is shown only when release_enabled is set; otherwise a fixed text replaces
		// it.
		if (profile.release_enabled)
		{
			InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index);
		}
		else
		{
			InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_RELEASE_DISABLED);
		}

		if (!isLeader)
		{
			ForcedLeaveButtonObj.SetActive(false);
		}
	}

	private Coroutine Init(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
	{
		return StartCoroutine (InitTask(res, data, teamName, _isLeader, in_tournament_no));
	}

	private IEnumerator InitTask(Action<GameConstants.WindowResult> res, OfficialPvPteamMemberData data, string teamName, bool _isLeader, int in_tournament_no)
	{
		CommonUtilBase.CreateConnectDialog();
		result = res;
		isLeader = _isLeader;
		myTeamName = teamName;
		tournament_no = in_tournament_no;
		// Hidden before the fetch, so the button never appears during loading.
		if (!isLeader)
		{
			ForcedLeaveButtonObj.SetActive(false);
		}

		// profile is set only in the callback; the labels below read it after the yield.
		yield return CommonApi.GetCharacterProfileStart(prof => {
			profile = prof;
		}, data.char_no);

		LeftTitleLabel.text = profile.character_name;
		IDLabel.text = profile.character_no.ToString();
		LevelLabel.text = profile.level.ToString();
		JobLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName(profile.job_no);
		GuildLabel.text = profile.guild_name;
		MessageLabel.text = profile.message;
		if (profile.release_enabled)
		{
			InspectionLabel.text = CommonUtil.GetTextOfMoneyAmount(profile.inspection_index);
		}
		else
		{
			InspectionLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_RELEASE_DISABLED);
		}
		
		CommonUtilBase.DeleteConnectDialog();
	}

	protected override void Awake()
	{
		base.Awake();

		SetText();
		SetFocus();
	}

	private void SetText()
	{
		IDTextLabel.text = StringTable.GetStringTable(StringTable.TableData.PROFILE_LABEL_ID);
		JobTextLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SOCIAL_INFORMATION_LABEL_JOB);
		GuildTextLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SOCIAL_INFORMATION_LABEL_GUILD);
		MessageTextLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SOCIAL_INFORMATION_LABEL_COMMENT);

		RightTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_QUALIFIER_TEAM_MEMBER_DETAIL);
		ApplyButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_PROFILE_LABEL_APPLY);
		ForcedLeaveButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.GUILD_INFORMATION_LABEL_FORCED_LEAVE);
		BackButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.PUBLIC_RETURN);
		InspectionTextLabel.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_SOCIAL_INFORMATION_LABEL_INSPECTION);
	}

	private void FriendApplyExec()
	{
		// 友達申請
		gameObject.SetActive(false);
		// Hides the window while the message dialog is open; cancelling shows it again.
		FriendInputExec.Create(delegate(bool res, string message)
		{
			if (res)
			{
				// The typed message passes through ReplaceInvalidChars before it is sent.
				string mes = CommonUtilBase.ReplaceInvalidChars(message);
				FriendManager.m_inst.FriendApplyTask(profile.character_no, profile.character_name, mes, delegate
				{
					// The window closes with T_CLOSE only after FriendApplyTask calls back.
					result(GameConstants.WindowResult.T_CLOSE);
					Destroy(gameObject);
				});
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
			, 
		StringTable.GetStringTable(StringTable.TableData.FRIEND_PROFILE_LABEL_APPLY),
		string.Format(StringTable.GetStringTable(StringTable.TableData.FRIEND_SENDING_APPLY_MESSAGE), LeftTitleLabel.text),
		StringTable.GetStringTable(StringTable.TableData.FRIEND_APPLY_INPUT_TITLE) + ":",
		StringTable.GetStringTable(StringTable.TableData.FRIEND_EXAMPLE_MESSAGE));
	}

	private IEnumerator ForcedLeaveExec()
	{
		CommonUtilBase.CreateConnectDialog();
		// The window stays visible while the request runs, behind the connect dialog.
		yield return CommonApi.OPvPForcedSecession((res => {
			CommonUtilBase.DeleteConnectDialog();

			// Only OfficialPvPTeamDeleted counts as success and closes with T_CLOSE; any other
			// result shows the failure text and closes with B_CLOSE.
			if (res == ServerApiResult.OfficialPvPTeamDeleted)
			{
				OkWindowExec.Create(delegate (bool o_res)
				{
					result(GameConstants.WindowResult.T_CLOSE);
					Destroy(gameObject);
				}
				, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_TITLE),
				string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_MEMBER), profile.character_name)
				);
			}
			else
			{
				OkWindowExec.Create(delegate (bool o_res)
				{
					result(GameConstants.WindowResult.B_CLOSE);
					Destroy(gameObject);
				}
				, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_TITLE),
				StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_FAILURE)
				);
			}
		}), myTeamName, profile.character_no, profile.character_name, tournament_no);
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine(OnClickTask(component));
	}

	protected virtual IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name)
		{
		case "ApplyButton":
			FriendApplyExec();
			break;
		case "ForcedLeaveButton":
			// Removal needs a yes in the confirmation dialog; a no leaves the window open.
			YesNoExec.Create(delegate(bool res)
			{
				if (res)
				{
					StartCoroutine(ForcedLeaveExec());
				}
			}
			, StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_TITLE),
			string.Format(StringTable.GetStringTable(StringTable.TableData.OFFICIALPV_MEMBER_SESSION_CONFIRM), LeftTitleLabel.text));
			break;
		case "BackButton":
			result(GameConstants.WindowResult.B_CLOSE);
			Destroy(gameObject);
			break;
		}
		yield return null;
	}

	public override void OnBackKey()
	{
		// Ignored while an overlay panel exists; otherwise reports B_CLOSE like the back button.
		if (OverlayUiPanelControl.isExist)
		{
			return;
		}
		result(GameConstants.WindowResult.B_CLOSE);
		Destroy(gameObject);
	}

	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.ARROW_VERTICALE, gameObject);
	}

	public List<GameObject> GetFocusObjList()
	{
		// Order gives the up-down focus order: apply, remove, back.
		var focusObjList = new List<GameObject>();
		focusObjList.Add(ApplyButtonLabel.transform.parent.gameObject);
		focusObjList.Add(ForcedLeaveButtonObj);
		focusObjList.Add(BackButtonLabel.transform.parent.gameObject);
		return focusObjList;
	}
}
