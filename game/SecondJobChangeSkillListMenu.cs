/*
 * Lists the skills of one job and lets the player register one mastered skill for that job. Awake
 * builds empty lists, the labels and controller focus. Init, called with the chosen job bar,
 * decides whether registering is allowed, builds one bar per shown skill, refreshes focus and then
 * enables the back key. Choosing a bar updates the description panel and the OK button. OK runs a
 * coroutine on the JobWindowManager that calls the server, clears shortcuts of the previous master
 * skill, reloads job storage and reactivates this window; Back hands control back to the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class SecondJobChangeSkillListMenu : UiPanelControl 
{
	[SerializeField]
		private UILabel m_LeftTitleLabel;	//!< 左のスクロールタイトル
	[SerializeField]
		private UILabel m_RightTitleLabel;	//!< 説明エリアのタイトル
	[SerializeField]
		private UILabel m_OKButtonLabel;	//!< OKボタンのラベル
	[SerializeField]
		private UILabel m_BackButtonLabel;	//!< 戻るボタンのラベル
	[SerializeField]
		private ItemDescPanel m_SkillDescPanel;	//!< 技説明
	[SerializeField]
		private UILabel m_SkillNameLabel;	//!< 技の名前のラベル
	[SerializeField]
		private UISprite m_SkillIconSprite;	//!< 技のアイコンのスプライト
	[SerializeField]
		private UISprite m_SkillFrameSprite;	//!< 技のアイコン枠のスプライト
	[SerializeField]
		private ScrollBarPanel m_ScrollBarPanel;//!< スキルリストパネル
	[SerializeField]
		private UISprite m_OKButtonSprite;		//!< OKボタンのスプライト
	[SerializeField]
		private GameObject m_OKButton;		//!< OKボタン

	private	bool	m_isClick;	//!< 連打制限用フラグ
	private bool	m_isBackKey;//!< 戻るキーの可不可
	private	bool	m_isMaster;	//!< 習得スキル変更可能判定

	private	JobElement						m_JobInfo;
	private List<SecondJobChangeSkillBar>	m_SkillBarList;
	private SecondJobChangeSkillBar 		m_NowSelectBar;
	private	UIFocusableComponent			m_FocusCom;
	private List<int>						m_LearningSkillList;

	private	JobWindowManager jobWindowManager {
		get {
			return	JobWindowManager.instance;
		}
	}

	/// <summary>
	/// Awake 処理を開始します
	/// </summary>
	protected override void Awake() 
	{
		base.Awake();
		m_isBackKey = false;
		m_SkillBarList = new List<SecondJobChangeSkillBar>();
		m_LearningSkillList = new List<int>();
		SetText();
		SetFocus();
	}

	/// <summary>
	/// ウィンドウを初期化します
	/// </summary>
	/// <param name="selectBar">選択された職業のバー</param>
	public void Init( SecondJobChangeMenuBar selectBar ) 
	{
		m_JobInfo = selectBar.JobInfo;

		// Rank-1 jobs never allow registration; for other ranks, the OK button and m_isMaster
		// follow whether the bar was in the Master state.
		if( m_JobInfo.jobRank == 1 )
		{
			m_OKButton.SetActive(false);
			m_isMaster = false;
		}
		else
		{
			if( selectBar.JobState == SecondJobChangeMenuBar.SecondJobState.Master )
			{
				m_isMaster = true;
				m_OKButton.SetActive(true);
			}
			else
			{
				m_isMaster = false;
				m_OKButton.SetActive(false);
			}
		}

		CreateBar();

		// Focus was built in Awake before any bar existed, so its parts are replaced now that the
		// bar list is filled.
		m_FocusCom.SetParts( GetFocsuObjList(), true );

		// The learned skills come from the server; once they are in, the bars are built again with
		// them, unless the window has been closed meanwhile.
		CommonApi.LerningSkillLoadListStart( ( learningSkills ) =>
		{
			if( this == null )
			{
				return;
			}
			m_LearningSkillList.Clear();
			m_LearningSkillList.AddRange( learningSkills );
			CreateBar();
			m_FocusCom.SetParts( GetFocsuObjList(), true );
		}, true );

		// The back key is ignored until Init has run.
		m_isBackKey = true;
	}

	/// <summary>
	/// テキストを設定します
	/// </summary>
	void SetText()
	{
		m_LeftTitleLabel.text	= StringTable.GetStringTable(StringTable.TableData.SecondJobChange_TitleJob);
		m_OKButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.SecondJobChange_ChoiceLearningSkill);
		m_BackButtonLabel.text	= StringTable.GetStringTable(StringTable.TableData.Back);
	}

	/// <summary>
	/// まだ連打されるかもしれないので、
	/// 毎フレーム1フレームの間だけ、メニューを出す要素は押せないように
	/// </summary>
	private void Update()
	{
		m_isClick = false;
	}

	/// <summary>
	/// クリックしたボタンにより処理を行う
	/// <param name="component">押されたボタン</param>
	/// </summary>
	public override void OnChildClick (GameObject component)
	{
		// 連打されると複数Windowが生成されるのを防ぐ
		if(m_isClick){
			return;
		}
		m_isClick = true;
		switch (component.name) {
		case "OKButton":
			// The coroutine runs on the manager because this object is deactivated on the next
			// line, and Unity stops coroutines on inactive objects.
			jobWindowManager.StartCoroutine( ClickOKButton() );
			gameObject.SetActive(false);
			break;
		case "BackButton":
			ClickBackButton();
			break;
		case "SecondJobChangeSkillBar":
			ClickBar( component );
			break;
		}


	}

	/// <summary>
	///  バックキーが押された際の処理
	/// </summary>
	public override void OnBackKey()
	{
		// Shares the per-frame click guard with the buttons, and is refused during the OK
		// coroutine, which clears m_isBackKey.
		if( m_isBackKey && !m_isClick)
		{
			m_isClick = true;
			ClickBackButton();
		}
	}

	/// <summary>
	/// OKボタン押下処理
	/// </summary>
	IEnumerator		ClickOKButton()
	{
		m_isBackKey = false;
		CommonUtilBase.CreateConnectDialog();

		ServerApiResult res = ServerApiResult.Success;
		// Sends the highest learned level of the selected skill, not the tree node's own record;
		// the OK button is only shown when such a record exists.
		int redistSkillNo = GetSkillLearningMaxLevel( m_NowSelectBar.SkillNode.skillItem.skill_item_no ).skill_item_no;
		yield return CommonApi.ModifyJobStrageInfo(( ServerApiResult modifyResult ) => 
		{ 
			res = modifyResult; 
		},
			m_JobInfo.id,
			redistSkillNo
		);
		CommonUtilBase.DeleteConnectDialog();
		// Only Success is treated as success here; every other result shows the registration
		// error window.
		if( res == ServerApiResult.Success )
		{
			// Shortcuts are cleared before the storage list is reloaded, because
			// RemoveShortCutPreMasterSkill reads the old master skill from the cached list.
			RemoveShortCutPreMasterSkill( redistSkillNo );

			OKWindowWithFrame okw = OKWindowWithFrame.Create(false);
			okw.SetModal();
			okw.SetMsg(
				StringTable.GetStringTable(StringTable.TableData.SecondJobChange_TitleJob),
				string.Format(StringTable.GetStringTable(StringTable.TableData.SecondJobChange_ChoiceMasterSkill), m_NowSelectBar.SkillNode.skillItem.japanese_name),
				StringTable.GetStringTable(StringTable.TableData.SecondJobChange_ChangeSkill));
			// A destroyed Unity object compares equal to null, so this loop waits until the player
			// closes the window.
			while( okw )
			{
				yield return null;
			}
			CommonUtilBase.CreateConnectDialog();
			yield return jobWindowManager.StartCoroutine( jobWindowManager.GetJobStrageInfo() );
			CommonUtilBase.DeleteConnectDialog();
		}
		else {
			GameObject createWin = CommonApiBase.CreateUi( "UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow" );
			OKWindow okw = createWin.AddComponent<OKWindow>();
			okw.SetModal();
			okw.SetButtonText( StringTable.GetStringTable( StringTable.TableData.Ok ) );
			okw.SetText( StringTable.GetStringTable( StringTable.TableData.SecondJobChange_ErrorRegSkillTitle), StringTable.GetStringTable( StringTable.TableData.SecondJobChange_ErrorRegSkill) );
			while(okw)
			{
				yield return null;
			}
		}
		// Runs on both paths, restoring the window and the back key that were disabled at the
		// start.
		gameObject.SetActive(true);
		m_isBackKey = true;
	}

	/// <summary>
	/// 新しく設定するスキルIDに合わせて、ショートカットの細かい挙動をしてから新しいスキルを設定したい
	/// </summary>
	void RemoveShortCutPreMasterSkill( int newSkillNo )
	{
		JobStrageRespons.JobStrageInfo targetStrageInfo = new JobStrageRespons.JobStrageInfo();
		// Falls back to the freshly constructed record when no storage entry matches the job.
		foreach( JobStrageRespons.JobStrageInfo info in jobWindowManager.jobStrageList )
		{
			if( m_JobInfo.id == info.job_no )
			{
				targetStrageInfo = info;
				break;
			}
		}

		int removeTargetSkillNo = targetStrageInfo.master_skillitem_no;

		// There is nothing to clear when no master skill is registered or the same skill is chosen
		// again.
		if( removeTargetSkillNo == 0 || 
			newSkillNo == removeTargetSkillNo )
		{
			return;
		}

		// Every shortcut slot holding the old skill is reset, then the buttons are redrawn once.
		int[] buttonNoArray = ShortCutManager.m_inst.myCharaShortcut.GetSkillIndexs(removeTargetSkillNo);
		for (int ii = 0; ii < buttonNoArray.Length; ++ii)
		{
			ShortCutManager.m_inst.ShortcutReset (buttonNoArray [ii]);
		}

		ShortCutManager.m_inst.ShortCutButtonUpdate();
	}

	/// <summary>
	/// 継承などで習得できる最大レベルのスキルレコードを返す
	/// </summary>
	SkillItemElement GetSkillLearningMaxLevel( int skillNodeID )
	{
		// Walks the learned skill numbers, keeping any record on the same skill node whose level
		// is at least the current best. Example: target level 1, learned levels 3 then 2 of that
		// node; 3 replaces 1, then 2 is below 3, so level 3 is returned. Null means nothing on the
		// node is learned.
		bool isMasterSkill = false;
		SkillItemElement targetSkillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( skillNodeID );
		foreach( int skillNo in m_LearningSkillList )
		{
			SkillItemElement compareSkillItem = GlobalResources.GLOBAL_RESOURCES.skillItemData.find( skillNo );
			bool isSameSkillNode = GlobalResources.GLOBAL_RESOURCES.skillItemData.CompareSkill_Node( compareSkillItem.skill_item_no, targetSkillItem.skill_item_no );
			if( isSameSkillNode &&
				targetSkillItem.skill_level <= compareSkillItem.skill_level )
			{
				targetSkillItem = compareSkillItem;
				isMasterSkill = true;
			}
		}

		if( !isMasterSkill )
		{
			targetSkillItem = null;
		}

		return targetSkillItem;
	}

	/// <summary>
	/// 戻るボタン押下処理
	/// </summary>
	void ClickBackButton()
	{
		jobWindowManager.ChangeSecondJobChange();
	}

	/// <summary>
	/// バー押下処理
	/// </summary>
	void ClickBar( GameObject barObject )
	{
		// Clicking the bar that is already selected changes nothing.
		if( barObject == m_NowSelectBar.gameObject )
		{
			return;
		}
		SecondJobChangeSkillBar selectBar = barObject.GetComponent<SecondJobChangeSkillBar>();
		selectBar.Select();
		m_NowSelectBar.NonSelect();
		m_NowSelectBar = selectBar;
		SetSkillDesc( selectBar.SkillNode );
	}

	/// <summary>
	/// 表示するスキルをリストアップ
	/// </summary>
	List<SkillTreeNodeElement> GetDispSkillList()
	{
		List<SkillTreeNodeElement> list = new List<SkillTreeNodeElement>();

		foreach( SkillTreeNodeElement node in GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList )
		{
			// Keeps the order of the global tree-node list.
			if( node.jobNo == m_JobInfo.id )
			{
				list.Add( node );
			}
		}
		return list;
	}

	/// <summary>
	/// バーを作製します
	/// </summary>
	void CreateBar()
	{
		BarDestroy();
		foreach( SkillTreeNodeElement skillNode in GetDispSkillList() )
		{
			// Nodes without a skill item are skipped, and nodes flagged condition_display 1 appear
			// only once some level of them is learned.
			if( skillNode.skillItem == null ||
				( skillNode.skillItem.condition_display == 1 && GetSkillLearningMaxLevel( skillNode.skillItem.skill_item_no ) == null ) )
			{
				continue;
			}
			SecondJobChangeSkillBar skillBar = CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/SecondJobChangeMenu/SecondJobChangeSkillBar", true ).GetComponent<SecondJobChangeSkillBar>();
			skillBar.SkillNode = skillNode;
			m_ScrollBarPanel.AddBar( skillBar.gameObject, this );
			m_SkillBarList.Add( skillBar );
			// Toggling active runs the bar's disable and enable handlers again after its node and
			// panel have been set.
			skillBar.gameObject.SetActive( false );
			skillBar.gameObject.SetActive( true );

		}
		m_ScrollBarPanel.ScrollReset(false);
		// The first bar starts selected; with no bars, the panel is cleared and m_NowSelectBar
		// stays unset.
		if( m_SkillBarList.Count != 0 )
		{
			m_SkillBarList[0].Select();
			SetSkillDesc( m_SkillBarList[0].SkillNode );
			m_NowSelectBar = m_SkillBarList[0];
		}
		else
		{
			SetSkillDesc( null );
		}
	}

	/// <summary>
	/// 説明文等を設定します
	/// </summary>
	private void SetSkillDesc( SkillTreeNodeElement ele )
	{
		// Shows a placeholder icon and frame from novice_atlas1; the right-hand title is left as
		// it was.
		if( ele == null )
		{
			m_SkillDescPanel.DescText	= string.Empty;
			m_SkillNameLabel.text		= string.Empty;
			m_SkillIconSprite.atlas		= AtlasResources.inst.novice_atlas1;
			m_SkillIconSprite.spriteName = "skill";
			m_SkillFrameSprite.atlas	= AtlasResources.inst.novice_atlas1;
			m_SkillFrameSprite.spriteName = "waku";
			m_OKButton.SetActive( false );

			return;
		}

		SkillDescription skillDesc =  new SkillDescription( ele.skillItem );

		m_RightTitleLabel.text		= ele.skillItem.japanese_name;
		m_SkillDescPanel.DescText	= skillDesc.GetDescriptionText();
		m_SkillNameLabel.text		= ele.skillItem.japanese_name;
		AtlasResources.inst.SetSkillSpriteAtlas(m_SkillIconSprite, ele.skillItem.icon_texture_name);
		m_SkillFrameSprite.atlas	= m_SkillIconSprite.atlas;
		m_SkillFrameSprite.spriteName = "waku";

		// OK shows only when three conditions hold: registration is allowed for the job, the skill
		// has a learned record, and that record's isMasterRegist is not 2.
		if( m_isMaster )
		{
			SkillItemElement skillItem = GetSkillLearningMaxLevel( ele.skillItem.skill_item_no );

			if( skillItem == null )
			{
				m_OKButton.SetActive( false );
			}
			else if( skillItem.isMasterRegist == 2 )
			{
				m_OKButton.SetActive( false );
			}
			else
			{
				m_OKButton.SetActive( true );	
			}
		}
		else
		{
			m_OKButton.SetActive( false );	
		}
	}

	/// <summary>
	/// バーを全て削除します
	/// </summary>
	private void BarDestroy()
	{
		m_SkillBarList.Clear();
		m_ScrollBarPanel.AllBarDestroy();
	}

	/// <summary>
	/// コントローラ操作の際のフォーカスを設定します
	/// </summary>
	private void SetFocus()
	{
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocsuObjList().ToArray(), UIFocusableComponent.OperationMode.PanelBanish, gameObject);
	}

	/// <summary>
	/// フォーカス対象を取得します
	/// </summary>
	/// <returns>フォーカス対象のオブジェクトリスト</returns>
	private List<GameObject> GetFocsuObjList()
	{
		List<GameObject> objList = new List<GameObject>();

		// Focus order puts the bars first, then Back, then the description panel's parts, then the
		// OK button.
		foreach(SecondJobChangeSkillBar bar in m_SkillBarList)
		{
			objList.Add(bar.gameObject);
		}
		objList.Add( m_BackButtonLabel.transform.parent.gameObject );
		objList.AddRange( m_SkillDescPanel.GetFocusObjList() );
		objList.Add( m_OKButton );

		return	objList;
	}
}
