/*
 * Shows the skill menu: a scrollable list of skill bars for one job page at a time, plus a detail
 * window that follows whichever bar is selected. Start fetches the character status, collects
 * master skills from job storage when the job rank is 2 or higher, and refreshes learned skills
 * before InfoUpdate first fills the list. InfoUpdate reuses a pool of bar objects across refreshes
 * and hides the ones it does not need. The job button steps through pages with JobSkillChange, and
 * Update reruns Init whenever the skill window manager asks for a refresh. Closing reports the
 * result to the caller and destroys both windows.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SkillMenuWindow : UiPanelControl
{
	[SerializeField]		ScrollBarPanel_lambda	m_ScrollBarPanel;

	[SerializeField]		UILabel	m_TitleLabel			= null;
	[SerializeField]		UILabel m_CloseButtonLabel		= null;
	[SerializeField]		UILabel m_JexpPointLabel		= null;
	[SerializeField]		UILabel m_JobTitleLabel			= null;
	[SerializeField]		UILabel m_JobButtonLabel		= null;
	[SerializeField]		UISlicedSprite m_JobButtonBack	= null;
	[SerializeField]		UISlicedSprite m_ArrowSprite	= null;
	[SerializeField]		GameObject m_JobButtonObj		= null;
	[SerializeField]		UIViewport m_effectCameraVP;
	[SerializeField]		UILabel m_JexpTextLabel;
	[SerializeField]		GameObject m_helpBookButton;

	/// <summary>
	/// Pool of bar objects, reused by InfoUpdate in list order; bars beyond the count needed are
	/// hidden, not destroyed.
	/// </summary>
	List<SkillItemBar>		m_BarList		= new List<SkillItemBar>();
	GameObject				m_BarPrefab		= null;

	/// <summary>
	/// Null means nothing is selected, so the next bar passed to BarUpdate or CreateBar becomes the
	/// selected one.
	/// </summary>
	SkillItemElement		m_SelectSkill	= null;
	/// <summary>
	/// Master skill numbers from the job storage of jobs other than the base job; filled only in
	/// Start, and only when the job rank is 2 or higher. A non-empty list is what allows the master
	/// page (job -1).
	/// </summary>
	List<int>				m_MasterSkillsId;
	SkillItemData			m_SkillItemData = null;
	SkillItemBar			m_SelectSkillBar= null;

	SkillDetailWindow		m_SkillDetailWindow;

	System.Action<GameConstants.WindowResult>	m_Result;

	readonly int	NOVICE_JOB_ID	= 1;

	/// <summary>
	/// m_BaseJobNo is the character's real job from the status response, while m_JobNo is the page
	/// currently shown; a value of 0 or less marks the master skill page.
	/// </summary>
	int			m_BaseJobNo	= 1;
	int			m_JobNo		= 1;

	public bool IsJobNovice
	{
		get{ return m_JobNo == NOVICE_JOB_ID; }
	}

	public bool IsMastarCategory
	{
		get{ return m_JobNo <= 0; }
	}

	/// <summary>
	/// スキルメニュー生成
	/// </summary>
	/// <returns></returns>
	public static SkillMenuWindow Create( System.Action<GameConstants.WindowResult> result )
	{
		// Instantiates the window prefab under the 2D UI root; m_Result is called only when the
		// window is closed.
		string path = "ui/SkillWindow/SkillMenuWindow";
		GameObject windowObject = CommonApiBase.CreateUi( "UI Root (2D)", path );

		SkillMenuWindow skillMenuWindow = windowObject.GetComponent<SkillMenuWindow>();
		skillMenuWindow.m_Result = result;
		return skillMenuWindow;

	}

	/// <summary>
	/// Stays null until SetFocus runs at the end of Awake.
	/// </summary>
	UIFocusableComponent	m_FocusCom = null;

	/// <summary>
	/// When the focus cursor has moved by axis input, selects the bar under the cursor with the
	/// same steps as ClickBar, so keyboard or pad navigation updates the detail window.
	/// </summary>
	protected override void LateUpdate()
	{
		base.LateUpdate();

		if( m_FocusCom == null )		return;
		if( !m_FocusCom.CurAxis )		return;

		foreach( SkillItemBar bar in m_BarList )
		{
			if( m_FocusCom.selectedObject == bar.gameObject )
			{
				if( m_SelectSkillBar != null )
					m_SelectSkillBar.ChangeColor( false );

				bar.ChangeColor( true );

				m_SelectSkillBar	= bar;
				m_SelectSkill		= bar.Element;

				m_SkillDetailWindow.InfoUpdate( m_SelectSkill, bar.IsMaster );
				break;
			}
		}
	}

	/// <summary>
	/// Job points from the latest status response, handed to each bar so it can show whether the
	/// next level is affordable; 0 until the first status arrives.
	/// </summary>
	int	jobExp;

	/// <summary>
	/// SetFocus runs last because it reads the close button and the bar list. The detail window and
	/// the bar prefab must exist before Start calls InfoUpdate.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		m_MasterSkillsId		= new List<int>();
		m_TitleLabel.text		= StringTable.GetStringTable( StringTable.TableData.SKILL_MENU_TITLE );
		m_CloseButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SKILL_MENU_CLOSE );
		m_JexpTextLabel.text	= StringTable.GetStringTable( StringTable.TableData.SKILL_MENU_JEXP_TEXT );
		m_JobButtonLabel.text	= string.Empty;
		m_JobTitleLabel.text	= StringTable.GetStringTable( StringTable.TableData.SKILL_MENU_JOB_TITLE );
		m_SkillItemData			= GlobalResources.GLOBAL_RESOURCES.skillItemData;
		// UiViewport設定
		CameraSetting();

		m_SkillDetailWindow = SkillDetailWindow.Create(this);
		m_ScrollBarPanel.BarClickFunc = (GameObject bar) => ClickBar(bar);

		m_BarPrefab = (GameObject)Resources.Load( "ui/SkillWindow/SkillBar", typeof(GameObject) );

		// スキルブーストイベント登録
		RegistSkillBoostEvent();

		jobExp = 0;

		//ヘルプ本初期化
		{
			// The help book button stays visible only if an enabled invite entry exists for the
			// skill window and its help book is found.
			ContentInviteElement? element = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.UIWINID_SKILL);
			if (element.HasValue)
			{
				if (element.Value.isEnable == true)
				{
					helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(element.Value.help_book_id);
				}
			}
			if (helpBookElement == null)
			{
				m_helpBookButton.SetActive(false);
			}

		}
		SetFocus();
	}

	JobElement jobInfo;

	
	
	/// <summary>
	/// The connect dialog covers the whole sequence. The status request fills both job numbers
	/// before the job rank is read, and LearnSkillUpdate runs before InfoUpdate so the bars show
	/// current learned levels.
	/// </summary>
	IEnumerator Start()
	{

		CommonUtilBase.CreateConnectDialog();

		//ステータス要求
		yield return GetStatus( ( job_no ) => {
			m_JobNo				= job_no;
			SkillWindowManager.m_inst.NumJobNo = m_JobNo;
			m_BaseJobNo			= job_no;
		} );

		//転職レベルが２以上なら
		jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_BaseJobNo);
		if( jobInfo.jobRank >= 2)
		{
			yield return CommonApi.GetJobStrageList((res) => {

				foreach (var value in res)
				{
					// Skips storage entries with no master skill (0) and the entry for the
					// character's own current job.
					if (value.master_skillitem_no > 0 && m_BaseJobNo != value.job_no)
					{
						m_MasterSkillsId.Add(value.master_skillitem_no);
					}
				}
			});
		}
		yield return SkillWindowManager.m_inst.LearnSkillUpdate();

		InfoUpdate();

		//スキルリスト画面を先頭から表示
		m_ScrollBarPanel.ScrollReset();

		CommonUtilBase.DeleteConnectDialog();

	}


	/// <summary>
	/// Starts Init on every frame the manager's refresh flag reads true.
	/// </summary>
	void Update()
	{
		if( SkillWindowManager.m_inst.IsRefreshSkillUpdate == true )
		{
			StartCoroutine( Init() );
		}
	}

	void OnDestroy()
	{
		TermRegistSkillBoostEvent();
	}

	/// <summary>
	/// Refresh pass. The empty callback leaves m_JobNo unchanged, so the page being viewed is kept,
	/// but GetStatus still updates m_BaseJobNo, jobExp and the job button. The skill boost list is
	/// reloaded before the bars are rebuilt.
	/// </summary>
	public IEnumerator Init()
	{
		CommonUtilBase.CreateConnectDialog();

		//ステータス要求
		yield return GetStatus( ( job_no ) => {
		} );
		
		yield return SkillWindowManager.m_inst.LearnSkillUpdate();

		// キャラスキル情報更新
		yield return PlayerController.inst.LoadSkillBoostList();

		InfoUpdate();


		CommonUtilBase.DeleteConnectDialog();
	}
	//スキルメニュー用UiViewport設定
	void CameraSetting()
	{
		// Falls back to the Camera child of the 2D UI root when no UI camera is current. fullSize
		// divides the orthographic size by the viewport height, e.g. 1 / 0.5 gives 2.
		Camera camera = UICamera.currentCamera;

		if( camera == null )
		{
			GameObject node = GameObject.Find("UI Root (2D)");

			if( node != null )
			{
				Transform trans = node.transform.Find("Camera");
				if( trans != null )
				{
					camera = trans.gameObject.GetComponent<Camera>();
				}
			}

		}
		m_effectCameraVP.sourceCamera = camera;
		
		m_effectCameraVP.fullSize = (camera.orthographicSize / camera.rect.height);
	}

	/// <summary>
	/// Fills bars in a fixed order while the index counts pool slots used: novice default skills,
	/// then the master page, the job's tree nodes or the debug list, then novice storage and slot
	/// skills. Bars left over are hidden at the end, e.g. with 10 pooled bars and 7 filled, bars 7
	/// to 9 are hidden.
	/// </summary>
	public void InfoUpdate()
	{
		CommonUtilBase.CreateConnectDialog();

		int index = 0;
		SkillTreeNodeList list = GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList;

		if( IsJobNovice == true )
		{
			// ノービスならデフォルトスキルも参照する
			List<SkillItemElement>	but_list = m_SkillItemData.FindDefaultSkill() ;

			but_list.Sort( delegate( SkillItemElement a, SkillItemElement b)
			{
				// Subtraction comparer gives ascending skill_item_no order.
				return			a.skill_item_no - b.skill_item_no;
			});

			foreach( SkillItemElement ele in but_list )
			{
				CheckCreateBar( ref index, ele, false, true );
			}
		}

		// The master page lists only master skills. Tree nodes are used only on a job page with
		// the debug flag off.
		if( IsMastarCategory == true )
		{
			//マスタースキル
			foreach( int skillId in m_MasterSkillsId)
			{
				//データがあれば表示
				SkillItemElement hoge = m_SkillItemData.find(skillId);
				if( hoge != null )
				{
					CheckCreateBar( ref index, hoge, true, true );
				}
			}
		}
		else if( ShortCutManager.m_inst.DebugSkillFlag == false )
		{
			// A node is shown only for the current page's job and only if it passes each gate
			// below: the precondition skill when condition_display is 1, the clear quest when one
			// is set, and the minimum reincarnation count.
			foreach( SkillTreeNodeElement ele in list )
			{
				if( ele == null )
					continue;
				if( m_JobNo != ele.jobNo )
					continue;
				if( ele.skillItem != null )
				{
					SkillItemElement item = ele.skillItem;

					//スキルを取っていない場合、前提スキルをそんざい判定してから表示する
					if( item.condition_display == 1 )
					{
						if(!SkillWindowManager.m_inst.IsPreconditionSkill(item.precondition_skill_item_no))
						{
							//条件未達成の場合、表示しない
							continue;
						}
					}

					if( item.clear_quest_no != 0 &&
					   SkillWindowManager.m_inst.IsClearQuest( item.clear_quest_no ) == false )
					{
						//クエストが達成されていないので、表示しない
						continue;
					}
					if (PlayerController.inst.playerStatus.reincarnationCount < item.limit_reincarnation_count_min)
					{
						//転生回数に未達成なので、表示しない
						continue;
					}

					// Learned skills are shown at their highest learned level with isTreeLearn
					// left true; unlearned skills pass false.
					bool isLearn = SkillWindowManager.m_inst.GetIsLearn( item.skill_item_no );
					if( isLearn == true )
					{
						//最大レベルで更新
						CheckCreateBar( ref index, SkillWindowManager.m_inst.GetLernMaxLevelSkill(item), false );
					}
					else
					{
						CheckCreateBar( ref index, item, false, false );
					}
				}
			}
		}
		else
		{
			//デバッグ用
			List<ReincarnationBonusSkillElement> addSkills = new List<ReincarnationBonusSkillElement>();
			foreach (SkillTreeNodeElement ele in list)
			{
				if (ele == null)
					continue;
				if (m_JobNo != ele.jobNo)
					continue;

				if (ele.skillItem != null)
				{

					List<SkillItemElement> skills = SkillWindowManager.m_inst.GetSkillTreeNodeSkill(ele.skillItem.skill_item_no);
					foreach (SkillItemElement skill in skills)
					{
						CheckCreateBar(ref index, skill, false, true);
						ReincarnationBonusSkillElement addSkill = GlobalResources.GLOBAL_RESOURCES.reincarnationBonusSkillData.find(skill.skill_item_no);
						if (addSkill != null)
						{
							addSkills.Add(addSkill);
						}
					}
				}

			}
			//デバッグ用のスキルを表示させる
			foreach (var skill in addSkills)
			{
				SkillItemElement	element	= GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skill.bonus_skillitem_no);
				if (element != null)
				{
					CheckCreateBar(ref index, element, false, true);
				}
			}
		}
		
		
		//ストレージスキル
		if( IsJobNovice == true )
		{
			// Only the novice page appends skills learned from reincarnation bonuses and from the
			// skill slot.
			int[] storageSkills = SkillWindowManager.m_inst.LearnSkillsFromReinBonus;
			if (storageSkills != null && storageSkills.Length > 0)
			{
				for (int cnn = 0; cnn < storageSkills.Length; cnn++)
				{
					SkillItemElement	ele	= GlobalResources.GLOBAL_RESOURCES.skillItemData.find(storageSkills[cnn]);
					if (ele != null)
					{
						CheckCreateBar(ref index, ele, false, true);
					}
				}
			}
			//スキルスロットから追加
			int[] slotSkills = SkillWindowManager.m_inst.LearnSkillsFromSlot;
			if (slotSkills != null && slotSkills.Length > 0)
			{
				for (int cnn = 0; cnn < slotSkills.Length; cnn++)
				{
					SkillItemElement ele = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(slotSkills[cnn]);
					if (ele != null)
					{
						CheckCreateBar(ref index, ele, false, true);
					}
				}
			}
		}
		while( index < m_BarList.Count )
		{
			m_BarList[index++].gameObject.SetActive( false );
		}

		m_ScrollBarPanel.BarRoot.Reposition();

		CommonUtilBase.DeleteConnectDialog();

		// Focus parts are rebuilt because the pool may have grown during this pass.
		m_FocusCom.SetParts(GetFocusObjList(), true);
		ReqFocus();
	}

	/// <summary>
	/// Updates the pooled bar at the index, or creates one once the index reaches the pool size,
	/// then advances the index.
	/// </summary>
	void CheckCreateBar( ref int _index, SkillItemElement ele, bool isMaster = false, bool isTreeLearn = true )
	{
		if( _index >= m_BarList.Count )
		{
			CreateBar( ele, isMaster, isTreeLearn );
		}
		else
		{
			BarUpdate( ele, m_BarList[_index], isMaster, isTreeLearn );
		}

		_index++;
	}

	/// <summary>
	/// Reactivates the bar, resets its depth and fills it from the element: equip mark when the
	/// skill is on a shortcut, and next-level info from job points, the precondition and the player
	/// level. The first bar after a cleared selection gets selected, and so does a bar whose
	/// element equals the detail window's SelectSkill.
	/// </summary>
	void BarUpdate( SkillItemElement ele, SkillItemBar itemBar, bool isMaster, bool isTreeLearn )
	{
		if( itemBar.gameObject.activeSelf == false )
		{
			itemBar.gameObject.SetActive( true );
		}

		itemBar.transform.SetLocalPosZ( 0f );
		itemBar.Element = ele;
		itemBar.IsMaster = isMaster;
		itemBar.IsTreeLearn = isTreeLearn;
		itemBar.SetEquipMark( ShortCutManager.m_inst.myCharaShortcut.IsShortCut(ele.skill_item_no) );
		
		itemBar.SetNextSkillInfo( SkillWindowManager.m_inst.FindNextLevelSkill( ele.skill_item_no ), isTreeLearn, jobExp, SkillWindowManager.m_inst.IsPreconditionSkill(ele.precondition_skill_item_no), PlayerController.inst.playerStatus.level );

		if (m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null ||
			m_SkillDetailWindow.SelectSkill == ele )
		{
			ClickBar( itemBar.gameObject );
		}
	}

	/// <summary>
	/// New bars are added to the scroll panel before being filled and join the pool afterwards, so
	/// the pool index stays in step with CheckCreateBar.
	/// </summary>
	void CreateBar( SkillItemElement ele, bool isMaster, bool isTreeLearn )
	{
		if( m_BarPrefab == null )
			return;

		GameObject barObject = CommonApiBase.CreateUi( m_ScrollBarPanel.BarRoot.gameObject, m_BarPrefab, true );
		if( barObject != null )
		{
			m_ScrollBarPanel.AddBar( barObject );

			SkillItemBar	itemBar		= barObject.GetComponent<SkillItemBar>();
			BarUpdate( ele, itemBar, isMaster, isTreeLearn );

			m_BarList.Add( itemBar );

			if( m_SelectSkill == null || m_SkillDetailWindow.SelectSkill == null ||
			    m_SkillDetailWindow.SelectSkill == ele )
			{
				ClickBar( barObject );
			}
		}
	}

	/// <summary>
	/// Destroys every pooled bar through the scroll panel and empties the pool.
	/// </summary>
	void DeleteBar()
	{
		if( m_BarList != null )
		{
			for( int cnn=0; cnn<m_BarList.Count; cnn++ )
			{
				m_ScrollBarPanel.DestroyBar( m_BarList[cnn].gameObject );
			}
			m_BarList.Clear();

		}
	}

	/// <summary>
	/// Moves the highlight from the previous bar to this one and shows its skill, with its master
	/// flag, in the detail window.
	/// </summary>
	void ClickBar( GameObject barObject )
	{
		SkillItemBar itemBar		= barObject.GetComponent<SkillItemBar>();
		if( m_SelectSkillBar != null )
			m_SelectSkillBar.ChangeColor( false );
		
		itemBar.ChangeColor( true );
		
		m_SelectSkillBar	= itemBar;
		m_SelectSkill		= itemBar.Element;
		
		m_SkillDetailWindow.InfoUpdate( m_SelectSkill, itemBar.IsMaster );
	}

	/// <summary>
	/// ステータスリクエスト
	/// </summary>
	/// <returns></returns>
	IEnumerator GetStatus( System.Action<int> job_no )
	{
		// Response updates the local player status, the job point label and jobExp, passes the job
		// number to the caller and stores it as the base job.
		yield return NetManager.inst.ExchangePacket<ChrStatResponsePacket>(
			delegate(ChrStatResponsePacket res)
			{
				//ローカルのステータス更新
				PlayerController.inst.playerStatus.UpdateStatus( res );
				
				//ジョブポイントの更新
				m_JexpPointLabel.text = res.inJobNowExp.ToString();
				jobExp = res.inJobNowExp;
				
				job_no( res.inJobNo );
				//職ごとのスキルウィンドウ表示用
				m_BaseJobNo		= res.inJobNo;
			},
			new ChrStatRequestPacket()
		);
		
		JobButtonUpdate();
		
		//最初のキャラなら、ノービス固定にする
		if( m_BaseJobNo == 1 && ShortCutManager.m_inst.DebugSkillFlag == false )
		{
			Color32 grad = new Color32( (byte)0x8D, (byte)0x8D, (byte)0x8D, (byte)0xFF );

			m_JobButtonLabel.color  = grad;
			m_JobButtonBack.color	= grad;
			m_JobButtonObj.GetComponent<Collider>().enabled = false;
			m_ArrowSprite.enabled	= false;
		}
	}

	/// <summary>
	/// Debug mode cycles through all jobs by index and wraps, e.g. with 5 jobs, index 4 plus 1
	/// becomes 0. Otherwise each press goes from a job to its former job, from novice to the master
	/// page (or back to the base job when there are no master skills), and from the master page
	/// back to the base job.
	/// </summary>
	void JobSkillChange( int pageNum = 1 )
	{
		//ページごとに定められたノードのIDを参照して、
		//表示する種類を設定
		if( ShortCutManager.m_inst.DebugSkillFlag == true )
		{
			int			elementCount	= GlobalResources.GLOBAL_RESOURCES.jobData.GetElementCount();
			int			jobIndex		= GlobalResources.GLOBAL_RESOURCES.jobData.GetJobIndex( m_JobNo );
			if( jobIndex < 0 )
			{
				jobIndex	= 0;
			}
			jobIndex	+= pageNum;
			if( jobIndex >= elementCount )
				jobIndex = 0;
			
			m_JobNo			= GlobalResources.GLOBAL_RESOURCES.jobData.FindByIndex( jobIndex ).id;
		}
		else
		{
			if( m_JobNo <= 0 )
			{
				//基本スキル
				m_JobNo		= m_BaseJobNo;
			}
			else
			{
				JobElement		ob	= GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(m_JobNo);
				if( ob != null )
				{
					//上位にしか表示させない	ノービスが１
					m_JobNo		= (ob.id == NOVICE_JOB_ID)?( (m_MasterSkillsId.Count > 0)? -1: m_BaseJobNo ) : ob.formerJobId;
				}
				else
				{
					m_JobNo		= m_BaseJobNo;
				}
			}

		}
		SkillWindowManager.m_inst.NumJobNo = m_JobNo;

		// Clearing the selection makes the first bar of the new page the selected one.
		m_SelectSkill	= null;

		m_ScrollBarPanel.ScrollReset();
		JobButtonUpdate();

		InfoUpdate();
	}

	void JobButtonUpdate()
	{
		// The master page has no job name, so the label uses the master skill string.
		if( m_JobNo <= 0 )
		{
			m_JobButtonLabel.text = StringTable.GetStringTable( StringTable.TableData.SKILL_MENU_MASTER_SKILL );
			return;
		}

		m_JobButtonLabel.text = GlobalResources.GLOBAL_RESOURCES.jobData.GetShortName( m_JobNo );
	}

	//ノードをクリック
	public override void OnChildClick(GameObject component)
	{

		// Dispatches on child object names, so these strings must match the names in the prefab.
		switch( component.name )
		{
		case "JobButton":
		JobSkillChange();
			break;
		case "CloseButton":
			ClickCloseButton();
			break;

		case "HelpBookButton":
			OnClickHelpBook();
			break;
		}
	}
	
	//バックキー入力
	public override void OnBackKey()
	{
		// Back key is ignored while an overlay panel exists.
		if( OverlayUiPanelControl.isExist == true )
			return;

		ClickCloseButton();
	}

	[System.NonSerialized]
	HelpBookElement helpBookElement;

	void OnClickHelpBook()
	{
		if (helpBookElement == null)
		{
			return;
		}
		// Both windows are hidden while the help content is open and shown again in its callback.
		m_SkillDetailWindow.gameObject.SetActive(false);
		this.gameObject.SetActive(false);
		HelpContentExec helpWindow = HelpContentExec.Create((res) =>
		{
			m_SkillDetailWindow.gameObject.SetActive(true);
			this.gameObject.SetActive(true);

		}, helpBookElement);
	}

	void ClickCloseButton()
	{
		// The caller is told first; the boost info is then saved and the detail window's events
		// released before both windows are destroyed. Destroying this object runs OnDestroy, which
		// removes the boost event handler.
		m_Result( GameConstants.WindowResult.Selected03 );
		m_SkillDetailWindow.SaveSkillBoostInfo();
		m_SkillDetailWindow.TermRegistEvent();
		// NotifyPointのアニメーション再開
		CommonApi.ActionInspectionNotifyStart();

		MonoBehaviour.Destroy( m_SkillDetailWindow.gameObject );
		MonoBehaviour.DestroyImmediate( this.gameObject );
	}

	void SetFocus()
	{
		// Focus order is the job button, then the bars, then the close button. Submitting on a
		// skill bar moves focus to the detail window, cancel maps to the close button, and default
		// left/right movement is turned off.
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.CursorMove, gameObject);
		m_FocusCom.onSubmitKeyAction = (submitObject) =>
		{
			if(submitObject != null)
			{
				if (submitObject.name == "SkillBar")
				{
					if (m_SkillDetailWindow != null)
					{
						m_SkillDetailWindow.ReqFocus();
					}
				}
			}
		};
		m_FocusCom.SetCancelButtonChange(m_CloseButtonLabel.transform.parent.gameObject);
		m_FocusCom.disableDefaultLRMove = true;
	}

	List<GameObject> GetFocusObjList()
	{
		List<GameObject> focusObjList = new List<GameObject>();
		focusObjList.Add(m_JobButtonObj);
		foreach (var value in m_BarList)
		{
			focusObjList.Add(value.gameObject);
		}
		focusObjList.Add(m_CloseButtonLabel.transform.parent.gameObject);

		return focusObjList;
	}

	public void ReqFocus()
	{
		UIFocusManager.RequestFocus( m_FocusCom );
	}

	void RegistSkillBoostEvent()
	{
		// Paired with the removal in OnDestroy so the handler does not stay registered on the
		// player controller after the window is gone.
		PlayerController.inst.ChangeSkillBoostCoolTimeState += ChangeSkillBoostCoolState;
	}

	void TermRegistSkillBoostEvent()
	{
		PlayerController.inst.ChangeSkillBoostCoolTimeState -= ChangeSkillBoostCoolState;
	}

	void ChangeSkillBoostCoolState()
	{
		// Removes the boost effect from every pooled bar, hidden ones included.
		for( int cnn=0; cnn<m_BarList.Count; cnn++ )
		{
			m_BarList[cnn].DeleteBoostEffect();
		}
	}
}
