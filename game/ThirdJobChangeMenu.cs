/*
 * Lists jobs as selectable bars, shows details for the selected job in one of three sections
 * (locked, unlocked, mastered), and runs the job change through server calls. Init builds the bars
 * from the manager's job data, and the first bar is selected and displayed. Every button click
 * reaches OnChildClick, which dispatches by object name. OK on a locked job hands off to the
 * manager's unlock menu. Otherwise OK hides the panel and runs JobChange on the manager, which
 * refreshes the player's data and redraws the details.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThirdJobChangeMenu : UiPanelControl
{
	[SerializeField]
	UILabel m_LeftTitleLabel;
	[SerializeField]
	UILabel m_RightTitleLabel;
	[SerializeField]
	UILabel m_CloseButtonLabel;
	[SerializeField]
	GameObject m_CloseButton;
	[SerializeField]
	GameObject m_OKButton;
	[SerializeField]
	UILabel m_OKButtonLabel;
	[SerializeField]
	UISprite m_OKButtonSprite;
	[SerializeField]
	GameObject m_helpBookButton;
	[SerializeField]
	GameObject m_LockRoot;
	[SerializeField]
	GameObject m_MasterRoot;
	[SerializeField]
	GameObject m_UnlockRoot;
	[SerializeField]
	ScrollBarPanel m_ScrollBarPanel;
	[SerializeField]
	ItemDescPanel m_LockJobDescPanel;
	[SerializeField]
	ItemDescPanel m_LockConditionPanel;

	[SerializeField]
	GameObject m_SkillListButton;
	[SerializeField]
	UISprite m_MasterSkillIConSprite;
	[SerializeField]
	UILabel m_MasterSkillNameLabel;
	[SerializeField]
	UILabel m_MasterHaveJEXPLabel;
	[SerializeField]
	UILabel m_MasterHaveJEXPValLabel;
	[SerializeField]
	UILabel m_SkillListLabel;
	[SerializeField]
	UILabel m_JobMasterLabel;

	[SerializeField]
	ItemDescPanel m_UnlockJobDescPanel;
	[SerializeField]
	UILabel m_UnlockHaveJEXPLabel;
	[SerializeField]
	UILabel m_UnlockHaveJEXPValLabel;

	/// <summary>
	/// Set to false while JobChange runs, so the back key cannot close the menu during the server
	/// exchange.
	/// </summary>
	bool m_isBackKey;
	/// <summary>
	/// Set by the first click and cleared each Update, so at most one click is handled per frame.
	/// </summary>
	bool m_isClick;
	List<ThirdJobChangeMenuBar> m_JobBarList;
	/// <summary>
	/// The highlighted bar. It is null after DestroyBar until CreateBar picks the first bar, and it
	/// is read by the OK, skill list and JobChange paths.
	/// </summary>
	ThirdJobChangeMenuBar m_NowSelectBar;
	HelpBookElement m_helpBookElement;
	UIFocusableComponent m_FocusCom;

	/// <summary>
	/// Adding UiComponentControl with panelControll set to this routes each button's click to
	/// OnChildClick. SetFocus must run here because CreateBar later calls m_FocusCom.SetParts, so
	/// Init has to come after Awake.
	/// </summary>
	protected override void Awake(){
		base.Awake();
		m_JobBarList = new List<ThirdJobChangeMenuBar>();
		m_OKButton.AddComponent<UiComponentControl>().panelControll = this;
		m_CloseButton.AddComponent<UiComponentControl>().panelControll = this;
		m_SkillListButton.AddComponent<UiComponentControl>().panelControll = this;
		m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;
		m_isClick = false;
		m_isBackKey = true;

		SetText();
		SetHelpBookElement();
		SetFocus();
	}
	public void Init(){
		CreateBar();
	}

	void SetText(){
		m_LeftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_OTHER_0);
		m_SkillListLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_03);
		m_MasterHaveJEXPLabel.text = StringTable.GetStringTable(StringTable.TableData.T_PLAYER_CHANGE_TITLE_67);
		m_UnlockHaveJEXPLabel.text = StringTable.GetStringTable(StringTable.TableData.T_PLAYER_CHANGE_TITLE_67);
		m_JobMasterLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_04);

	}

	void SetFocus(){
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(
			GetFocusObjList().ToArray(),
			UIFocusableComponent.OperationMode.FOCUSING,
			gameObject);
	}

	/// <summary>
	/// Only the close button takes part in focus navigation.
	/// </summary>
	List<GameObject> GetFocusObjList(){
		List<GameObject> tmp = new List<GameObject>();
		tmp.Add(m_CloseButton);
		return tmp;
	}

	/// <summary>
	/// The help book is found through the content invite entry for PLAYER_HATCH_SELECT. The button
	/// is hidden when there is no entry, the entry is disabled, or the help book lookup returns
	/// null.
	/// </summary>
	void SetHelpBookElement(){
		ContentInviteElement? element =
			GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.PLAYER_HATCH_SELECT);
		if (element != null) {
			if(element.Value.isEnable){
				m_helpBookElement = 
					GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
			}
		}
		if(m_helpBookElement == null)
			m_helpBookButton.SetActive(false);
	}

	void Update(){
		m_isClick = false;
	}

	/// <summary>
	/// The case labels must match the GameObject names exactly. An unknown name is ignored but
	/// still uses up the frame's click.
	/// </summary>
	public override void OnChildClick(GameObject component){
		if(m_isClick) return;
		m_isClick = true;

		switch(component.name){
		case "SkillListButton":
			ClickSkillListButton();
			break;
		case "OKButton":
			ClickOKButton();
			break;
		case "CloseButton":
			ClickCloseButton();
			break;
		case "ThirdJobChangeMenuBar":
			ClickThirdJobChangeBar(component);
			break;
		case "HelpBookButton":
			ClickHelpBookButton();
			break;
		}
	}

	public override void OnBackKey ()
	{
		if(m_isBackKey) ClickCloseButton();
	}

	void ClickCloseButton(){
		ThirdJobChangeMenuManager.Inst.Close();
	}

	/// <summary>
	/// Which detail root is active decides the action, and nothing happens if none is. The
	/// coroutine is started on the manager because Unity does not run coroutines on an inactive
	/// GameObject, and this panel has just been deactivated.
	/// </summary>
	void ClickOKButton(){
		if(m_LockRoot.activeSelf){
			ThirdJobChangeMenuManager.Inst.ChangeUnlockMenu(m_NowSelectBar.JobInfo);
		}else if(m_UnlockRoot.activeSelf || m_MasterRoot.activeSelf){
			gameObject.SetActive(false);
			ThirdJobChangeMenuManager.Inst.StartCoroutine(JobChange() );
		}
	}

	void ClickSkillListButton(){
		ThirdJobChangeMenuManager.Inst.ChangeSkillListMenu(m_NowSelectBar);
	}

	void ClickThirdJobChangeBar(GameObject barObject){
		ThirdJobChangeMenuBar bar = barObject.GetComponent<ThirdJobChangeMenuBar>();
		// Clicking the bar that is already selected, or a Hide bar, changes nothing.
		if(bar == m_NowSelectBar || bar.JobState == ThirdJobChangeMenuBar.ThirdJobState.Hide)
			return;

		bar.Select();
		// The old bar is deselected before the field is reassigned, so only one bar stays
		// highlighted.
		m_NowSelectBar.NotSelect();
		m_NowSelectBar = bar;

		SetJobInfo(bar.JobState, bar.JobInfo);
	}

	void ClickHelpBookButton(){
		if(m_helpBookElement == null) return;
		// The panel stays hidden while the help content is open, and the callback shows it again
		// whatever the result.
		gameObject.SetActive(false);
		HelpContentExec helpContent = HelpContentExec.Create(
			delegate(bool res) {
			gameObject.SetActive(true);
			return;
		}, m_helpBookElement);
	}

	void SetJobInfo(ThirdJobChangeMenuBar.ThirdJobState state, JobElement jobInfo){
		// The Hide state has no case, so the previously shown details stay on screen.
		switch(state){
		case ThirdJobChangeMenuBar.ThirdJobState.Lock:
			SetLockInfo(jobInfo);
			break;
		case ThirdJobChangeMenuBar.ThirdJobState.Master:
			SetMasterInfo(jobInfo);
			break;
		case ThirdJobChangeMenuBar.ThirdJobState.Unlock:
			SetUnlockInfo(jobInfo);
			break;
		}
	}

	void SetMasterInfo(JobElement jobInfo){
		m_LockRoot.SetActive(false);
		m_UnlockRoot.SetActive(false);
		m_MasterRoot.SetActive(true);

		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_05);
		m_RightTitleLabel.text = jobInfo.name;

		// If no stored job matches the id, job keeps this freshly constructed value.
		JobStrageRespons.JobStrageInfo job = new JobStrageRespons.JobStrageInfo();
		List<JobStrageRespons.JobStrageInfo> jobList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for (int n = 0; n < jobList.Count; n++) {
			if(jobList[n].job_no == jobInfo.id){
				job = jobList[n];
				break;
			}
		}
		// For the job currently held, OK is disabled and grayed, and the EXP comes from the
		// manager's NowJobEXP instead of the stored record.
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo)
		{
			m_OKButton.GetComponent<Collider>().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_MasterHaveJEXPValLabel.text = string.Format("{0}", ThirdJobChangeMenuManager.Inst.NowJobEXP);
		}
		else
		{
			m_OKButton.GetComponent<Collider>().enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_MasterHaveJEXPValLabel.text = string.Format("{0}", job.job_exp);
		}


		// A skill item number of 0 means the job has no master skill, so a placeholder sprite
		// named "skill" and a fallback text are shown.
		if(job.master_skillitem_no != 0){
			SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(job.master_skillitem_no);
			AtlasResources.inst.SetSkillSpriteAtlas(m_MasterSkillIConSprite, element.icon_texture_name);
			m_MasterSkillNameLabel.text = element.japanese_name;
		}else{
			m_MasterSkillIConSprite.atlas = AtlasResources.inst.novice_atlas1;
			m_MasterSkillIConSprite.spriteName = "skill";
			m_MasterSkillNameLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_00);
		}
	}

	void SetLockInfo(JobElement jobInfo){
		m_LockRoot.SetActive(true);
		m_UnlockRoot.SetActive(false);
		m_MasterRoot.SetActive(false);

		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_06);
		m_OKButtonSprite.color = Color.white;
		m_OKButtonLabel.color = Color.white;
		// OK is always enabled here, because it leads to the unlock menu rather than a job change.
		m_OKButton.GetComponent<Collider>().enabled = true;
		m_RightTitleLabel.text = jobInfo.name;
		m_LockJobDescPanel.DescText = jobInfo.descript;
		m_LockJobDescPanel.ScrollReset();

		// A setting element exists for every bar, because CreateBar skips jobs without one.
		SecondFeatureSettingElement element = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(jobInfo.id);
		string desc = string.Empty;
		// The condition text is built in order: the level line, a header, one line per required
		// mastered job, then one line per item. For example, an item named Gem with count 3 adds
		// "Gemx3\n".
		desc = string.Format(StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_01), element.unlockLevel);
		desc += string.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_08));
		foreach(int masterJob in element.needMasterJobIDList){
			JobElement info = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(masterJob);
			// A newline is appended to the table string first, and the result is then used as a
			// format string that takes the job name as {0}.
			string s = string.Format("{0}\n", StringTable.GetStringTable(StringTable.TableData.T_TRACKER_CHANGECHARA_101));
			desc += string.Format(s, info.name);
		}
		foreach(int itemID in element.unlockItemDict.Keys){
			ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(itemID);
			int itemNum = element.unlockItemDict[itemID];
			desc += string.Format("{0}x{1}\n", itemElement.jpName, itemNum);
		}

		m_LockConditionPanel.DescText = desc;
		m_LockConditionPanel.ScrollReset();
	}

	/// <summary>
	/// Same layout rules as SetMasterInfo, without the master skill section.
	/// </summary>
	void SetUnlockInfo(JobElement jobInfo){
		m_LockRoot.SetActive(false);
		m_UnlockRoot.SetActive(true);
		m_MasterRoot.SetActive(false);

		m_RightTitleLabel.text = jobInfo.name;
		m_UnlockJobDescPanel.DescText = jobInfo.descript;
		m_UnlockJobDescPanel.ScrollReset();
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_05);

		JobStrageRespons.JobStrageInfo job = new JobStrageRespons.JobStrageInfo();
		List<JobStrageRespons.JobStrageInfo> jobList = ThirdJobChangeMenuManager.Inst.JobStrageList;
		for (int n = 0; n < jobList.Count; n++) {
			if(jobList[n].job_no == jobInfo.id){
				job = jobList[n];
				break;
			}
		}
		if (jobInfo.id == ThirdJobChangeMenuManager.Inst.NowJobNo)
		{
			m_OKButton.GetComponent<Collider>().enabled = false;
			m_OKButtonLabel.color = Color.gray;
			m_OKButtonSprite.color = Color.gray;
			m_UnlockHaveJEXPValLabel.text = string.Format("{0}", ThirdJobChangeMenuManager.Inst.NowJobEXP);
		}
		else
		{
			m_OKButton.GetComponent<Collider>().enabled = true;
			m_OKButtonLabel.color = Color.white;
			m_OKButtonSprite.color = Color.white;
			m_UnlockHaveJEXPValLabel.text = string.Format("{0}", job.job_exp);
		}
	}

	/// <summary>
	/// Runs the server job change and then reloads every piece of player state the change affects.
	/// The result window is shown for both success and failure.
	/// </summary>
	IEnumerator JobChange(){
		m_isBackKey = false;

		CommonUtilBase.CreateConnectDialog();
		// Starting at ERROR means the failure message is shown if the callback never sets a
		// result.
		ServerApiResult res = ServerApiResult.ERROR;
		int takeOff = 0;
		yield return CommonApi.JobChangeStart(delegate(ServerApiResult changeResult, int takeOffId) {
			res = changeResult;
			takeOff = takeOffId;
		}, m_NowSelectBar.JobInfo.id);
		CommonUtilBase.DeleteConnectDialog();

		GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		OKWindow okw = okWindow.AddComponent<OKWindow>();
		okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.T_OTHER_1));
		// A takeOff value of 1 from the server adds an extra notice text.
		if (takeOff == 1) {
			UGUI.InformTextWindow.ShowText(StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_25), false);
		}

		if(res == ServerApiResult.OK){
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_21),string.Format(StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_22), m_NowSelectBar.JobInfo.name));
		}else{
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_26), StringTable.GetStringTable(StringTable.TableData.T_TRACKER_THIRD_JOB_CHANGE_27) );
		}
		okw.SetModal();
		// The OK window deactivates itself when dismissed, so waiting on activeSelf blocks until
		// the player confirms.
		while(okWindow.activeSelf){
			yield return null;
		}
		DestroyImmediate(okWindow);
		if(res == ServerApiResult.OK){
			CommonUtilBase.CreateConnectDialog();

			// These reloads run one after another. GetJobStrageInfo must finish before SetJobInfo,
			// which reads JobStrageList.
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetCharcterStatus());
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(ThirdJobChangeMenuManager.Inst.GetJobStrageInfo());
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(RemoveEquip());
			yield return RemoveSkill();
			yield return ThirdJobChangeMenuManager.Inst.StartCoroutine (PlayerController.inst.LoadSkillBoostList ());

			CommonUtilBase.DeleteConnectDialog();

			// The details are redrawn with the bar's existing state from CreateBar; only the data
			// behind it has been refreshed.
			SetJobInfo(m_NowSelectBar.JobState,m_NowSelectBar.JobInfo);
		}
		m_isBackKey = true;
		gameObject.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// Started through CommonUtilBase, so the returned Coroutine can be yielded by a caller on any
	/// object.
	/// </summary>
	public static Coroutine RemoveSkill(){
		return CommonUtilBase.StartCoroutine(ShortCutManager.m_inst.ShortcutSkillLearningCheck(null,null,0f,true));
	}

	public static IEnumerator RemoveEquip()
	{
		EquipListResponsePacket eqResPacket = null;
		yield return NetManager.inst.ExchangePacket<EquipListResponsePacket>
			(delegate(EquipListResponsePacket equipList)
			 {
				 eqResPacket = equipList;
			 }
			 , new EquipListRequestPacket());
		InventoryListResponsePacket.Bag[] items = null;
		yield return CommonApi.GetInventoryItemListStart(delegate(InventoryListResponsePacket inventory) {
			items = inventory.inBag;
		});

		yield return ThirdJobChangeMenuManager.Inst.StartCoroutine(AvatarUtil.SetAvatarTask(PlayerController.inst, eqResPacket, items ) );
		yield break;
	}

	/// <summary>
	/// No bar is made for a job without a setting element or whose unlockLevel exceeds NowLevel.
	/// For example, unlockLevel 50 with NowLevel 40 gives no bar. A job absent from JobStrageList
	/// is Lock; a present job is Master if IsMaster says so, and Unlock otherwise.
	/// </summary>
	void CreateBar(){
		DestroyBar();
		m_NowSelectBar = null;

		foreach(JobElement info in ThirdJobChangeMenuManager.Inst.DispJobInfoList){
			SecondFeatureSettingElement element = GlobalResources.GLOBAL_RESOURCES.secondFeatureSettingData.find(info.id);
			if(element == null){
				continue;
			}

			if(element.unlockLevel <= ThirdJobChangeMenuManager.Inst.NowLevel){
				ThirdJobChangeMenuBar bar =
					CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ThirdJobChangeMenu/ThirdJobChangeMenuBar", true).GetComponent<ThirdJobChangeMenuBar>();
				bar.JobInfo = info;
				m_ScrollBarPanel.AddBar(bar.gameObject, this);
				m_JobBarList.Add(bar);

				if(IsUnlock(info.id)){
					if(ThirdJobChangeMenuManager.Inst.IsMaster(info.id)){
						bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Master;
					}else{
						bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Unlock;
					}
				}else{
					bar.JobState = ThirdJobChangeMenuBar.ThirdJobState.Lock;
				}
			}
		}
		// With no bars, nothing is selected and the details are left unchanged.
		if(m_JobBarList.Count > 0){
			m_NowSelectBar = m_JobBarList[0];
			m_NowSelectBar.Select();
			SetJobInfo(m_NowSelectBar.JobState, m_NowSelectBar.JobInfo);
		}

		m_ScrollBarPanel.ScrollReset(false);
		//フォーカスをセットしなおす
		m_FocusCom.SetParts(GetFocusObjList(), true);
	}

	/// <summary>
	/// Linear search: a job counts as unlocked when any stored job entry has its number.
	/// </summary>
	bool IsUnlock(int jobID){
		foreach(JobStrageRespons.JobStrageInfo info in ThirdJobChangeMenuManager.Inst.JobStrageList){
			if(info.job_no == jobID){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Clears the selection and the list before the scroll panel destroys the bar objects.
	/// </summary>
	void DestroyBar(){
		m_NowSelectBar = null;
		m_JobBarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}
}
