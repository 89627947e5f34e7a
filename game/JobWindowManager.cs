/*
 * Drives a class-change conversation with an NPC. Create spawns a single manager, and Start then
 * fetches the character status and the list of unlocked jobs behind a connecting dialog. It grants
 * any bonus skills, then picks a branch from the job number, job rank and level. That branch may
 * show NPC messages, the re-job menu, a first or second change window, or the unlock confirmation.
 * Change windows report back through callbacks that set isSuccessJobChange and isEquipStripped and
 * then call AllClose. CloseTask shows the success message, destroys every open window, restores
 * the main UI and destroys the manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

public class JobWindowManager : MonoBehaviour
{
  /// <summary>
  /// Resources path of the manager prefab loaded by Create; the other three paths are UI prefabs
  /// instantiated under the UI root.
  /// </summary>
  private static readonly string MANAGER_PATH = "ui/JobWindow/JobWindowManager";
	private static readonly string JOBMENU_UI_PATH = "ui/JobWindow/JObMenuWindow";
	private static readonly string UNLOCKMENU_UI_PATH = "ui/SecondJobChangeMenu/SecondJobChangeUnlockMenu";
	private static readonly string SKILLLISTMENU_UI_PATH = "ui/SecondJobChangeMenu/SecondJobChangeSkillListMenu";

	/// <summary>
	/// Text ids passed to PagedMassageExec, which looks the text up per NPC. They cover too low a
	/// level, a locked second job, too little job experience, and an unlocked second job.
	/// </summary>
	const byte TEXT_NONLV =1;
	const byte TEXT_LOCKUI = 2;
	const byte TEXT_NONJEXP = 3;
	const byte TEXT_UNLOCKUI = 4;

	/// <summary>
	/// Keys into textDictionary, cast to int; LoadText fills one entry per key.
	/// </summary>
	public enum TEXT_KEY
	{
		JM_STATUS,
		JM_REJOBCHANGE,
		JM_SKILLRESET,
		JM_TITLE,
		JM_SECOND_JOB_PREVIEW,
		JC_TITLE,
		JC_CHANGE,
		JC_CHANGE_MSG,
		JC_SKILL_RESET_MSG,
		JC_MSG,
		JD_JC_TITLE,
		JD_JC_OK,
		JD_JC_MSG,
		JD_JC_ALART_MSG,
		JD_FAIL_JC_TITLE,
		JD_FAIL_JC_MSG,
		JD_SKILL_RESET_TITLE,
		JD_SKILL_RESET_MSG,
		JD_SKILL_RESET_ALART,
		JD_SKILL_SUCCESS_TITLE,
		JD_SKILL_SUCCESS_MSG,
		JD_SKILL_FAIL_TITLE,
		JD_SKILL_FAIL_MSG,
		JD_STATUS_RESET_TITLE,
		JD_STATUS_RESET_MSG,
		JD_STATUS_SUCCESS_TITLE,
		JD_STATUS_SUCCESS_MSG,
		JD_STATUS_FAIL_TITLE,
		JD_STATUS_FAIL_MSG,
		JD_REJOB_TITLE,
		JD_REJOB_MSG,
		JD_REJOB_CONF_MSG,
		JD_REJOB_CAUTION,
		REJOB_COMP_MSG,
		CLOSE,
		CANCEL,
		YES,
		NO,
		OK
	}

	/// <summary>
	/// Job number treated as the starting class; CreateWindow and CloseTask check it before any
	/// rank-based branch.
	/// </summary>
	private const int NOVICE_NO = 1;

	/// <summary>
	/// Thresholds filled by SetConstants from constant data, with fallbacks when a constant is
	/// missing.
	/// </summary>
	int firstJobChangeMinLv;
	int reChangeJobMaxLv;
	int canSecondJobChangeLevel;
	int needSecondJobChangeExp;

	public int jobNo{ get; private set; }
	public string jobName { get; set; }
	public int jobExp { get; set; } 
	short jobLv;

	/// <summary>
	/// Unlocked jobs returned by the server, filled by GetJobStrageInfo and read by isUnlock,
	/// isMaster and isMasterRegistMsg.
	/// </summary>
	public List<JobStrageRespons.JobStrageInfo> jobStrageList { get; private set; }

	JobMenuWindow jobMenuWindow;
	JobChangeMode secondJobChangeWindow;
	SecondJobChangeUnlockMenu unlockWindow;
	SecondJobChangeSkillListMenu skillListWindow;

	public CompactDictionary<int, string> textDictionary{ get; private set; }

	NPCElement npcElement;

	/// <summary>
	/// Set by the change windows' callbacks and read by CloseTask to decide whether to show the
	/// success message and the unequip notice.
	/// </summary>
	bool isSuccessJobChange { get; set; }
	bool isEquipStripped { get; set; } 

	/// <summary>
	/// Only the first call, while no live instance exists, instantiates the prefab and stores the
	/// NPC. Later calls return the existing object and ignore the element. Because instance is a
	/// Unity object, a destroyed manager compares equal to null, so a new one is built after
	/// CloseTask.
	/// </summary>
	public static GameObject Create(NPCElement element)
	{
		if( instance == null )
		{
			var prefab = Resources.Load(MANAGER_PATH);
			if( prefab )
			{
				var managerObject = GameObject.Instantiate(prefab) as GameObject;
				if( managerObject )
				{
					JobWindowManager jwm = managerObject.GetComponent<JobWindowManager>();
					if(jwm)
					{
						jwm.npcElement = element;
						instance = jwm;
					}
				}
			}
		}
		return instance.gameObject;
	}

	public static JobWindowManager instance { get; private set; }

	/// <summary>
	/// Awake runs during Instantiate, before Create assigns npcElement; Start runs later, so by
	/// then the NPC is set. SetConstants must run before LoadText, because one message is formatted
	/// with reChangeJobMaxLv.
	/// </summary>
	void Awake()
	{
		SetConstants();
		LoadText();
		jobStrageList = new List<JobStrageRespons.JobStrageInfo>();
    UIManager.MainUIVisible = false;
	}

	/// <summary>
	/// Each threshold takes the first value of its constant entry, parsed as an int. Otherwise it
	/// falls back to 5, 30, 50 or 100000.
	/// </summary>
	void SetConstants()
	{
		var constData = GlobalResources.GLOBAL_RESOURCES.constData;
		var firstJobChangeMinLvConstElement = constData.Find(GameConstants.FIRST_JOB_CHANGE_LV);
		firstJobChangeMinLv = (firstJobChangeMinLvConstElement != null) ? int.Parse(firstJobChangeMinLvConstElement.value[0]) : 5;

		var reChangeJobMaxLvConstElement = constData.Find(GameConstants.RECHANGE_JOB_MAX_LV);
		reChangeJobMaxLv = (reChangeJobMaxLvConstElement != null) ? int.Parse(reChangeJobMaxLvConstElement.value[0]) : 30;

		var canSecondJobChangeLevelConstElement = constData.Find(GameConstants.SECOND_JOBCHANGE_LEVEL);
		canSecondJobChangeLevel = (canSecondJobChangeLevelConstElement != null) ? int.Parse(canSecondJobChangeLevelConstElement.value[0]) : 50;

		var needSecondJobChangeExpConstElement = constData.Find(GameConstants.SECOND_JOBCHANGE_NEED_JEXP);
		needSecondJobChangeExp = (needSecondJobChangeExpConstElement != null) ?
			int.Parse(needSecondJobChangeExpConstElement.value[0]) : 100000;
	}

	void LoadText()
	{
		textDictionary = new CompactDictionary<int, string>();
		textDictionary[(int)TEXT_KEY.JM_STATUS] = StringTable.GetStringTable(StringTable.TableData.ST_JOBMENU_STATUS_TITLE);
		textDictionary[(int)TEXT_KEY.JM_REJOBCHANGE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBMENU_REJOB_TITLE);
		textDictionary[(int)TEXT_KEY.JM_SKILLRESET] = StringTable.GetStringTable(StringTable.TableData.ST_JOBMENU_SKILLRESET_TITLE);
		textDictionary[(int)TEXT_KEY.JM_SECOND_JOB_PREVIEW] = StringTable.GetStringTable(StringTable.TableData.ST_JOBMENU_SECOND_JOB_PREVIEW);
		textDictionary[(int)TEXT_KEY.JM_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBMENU_TITLE);
		textDictionary[(int)TEXT_KEY.JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_TITLE);	//転職
		textDictionary[(int)TEXT_KEY.JC_CHANGE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_TITLE);	//転職
		textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_CONFIRM_MSG);
		// With the default limit of 30 this message is formatted with 30 and 31, the last level
		// that may re-change and the first that may not.
		textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG] = String.Format(StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_REJOB_COMMENT),reChangeJobMaxLv,reChangeJobMaxLv+1);
		textDictionary[(int)TEXT_KEY.JC_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_NO_CHANGE);
		textDictionary[(int)TEXT_KEY.JD_JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_CHANGE_COMPLETE_TITLE);
		textDictionary[(int)TEXT_KEY.JD_JC_OK] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_FIELD_OPEN);
		textDictionary[(int)TEXT_KEY.JD_JC_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_CHANGE_COMPLETE_MSG);
		textDictionary[(int)TEXT_KEY.JD_JC_ALART_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_UNEQUIP_ITEM_COMMENT);
		textDictionary[(int)TEXT_KEY.JD_FAIL_JC_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_CHANGE_FAIL_TITLE);
		textDictionary[(int)TEXT_KEY.JD_FAIL_JC_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SECOND_JOB_CHANGE_FAIL_MSG);
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_CONFIRM_TITLE);
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_CONFIRM_MSG);
		textDictionary[(int)TEXT_KEY.JD_SKILL_RESET_ALART] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_ALART_MSG);
		textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_COMPLETE_TITLE);
		textDictionary[(int)TEXT_KEY.JD_SKILL_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_COMPLETE_MSG);
		textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_FAILED_TITLE);
		textDictionary[(int)TEXT_KEY.JD_SKILL_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_SKILLRESET_FAILED_MSG);
		textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_CONFIRM_TITLE);
		textDictionary[(int)TEXT_KEY.JD_STATUS_RESET_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_CONFIRM_MSG);
		textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_COMPLETE_TITLE);
		textDictionary[(int)TEXT_KEY.JD_STATUS_SUCCESS_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_COMPLETE_MSG);
		textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_FAILED_TITLE);
		textDictionary[(int)TEXT_KEY.JD_STATUS_FAIL_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_STATUSRESET_FAILED_MSG);
		textDictionary[(int)TEXT_KEY.JD_REJOB_TITLE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_REJOB_CONFIRM_TITLE);
		textDictionary[(int)TEXT_KEY.JD_REJOB_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_REJOB_CONFIRM_MSG);
		textDictionary[(int)TEXT_KEY.JD_REJOB_CONF_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_REJOB_CONFIRM_CONFIRM_MSG);
		textDictionary[(int)TEXT_KEY.JD_REJOB_CAUTION] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_REJOB_TICKET_COMMENT);
		textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_REJOB_COMPLETE_MSG);
		textDictionary[(int)TEXT_KEY.CLOSE] = StringTable.GetStringTable(StringTable.TableData.ST_JOBCHANGE_CLOSE);
		textDictionary[(int)TEXT_KEY.CANCEL] = StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_CANCEL);
		textDictionary[(int)TEXT_KEY.YES] = StringTable.GetStringTable(StringTable.TableData.ST_UI_YES);
		textDictionary[(int)TEXT_KEY.NO] = StringTable.GetStringTable(StringTable.TableData.ST_UI_NO);
		textDictionary[(int)TEXT_KEY.OK] =	StringTable.GetStringTable(StringTable.TableData.ST_UI_OK);
		
	}
	
	/// <summary>
	/// Without an NPC the screen closes at once. Otherwise the status and job-list requests both
	/// finish before the connecting dialog is removed and the flow continues.
	/// </summary>
	IEnumerator	 Start()
	{
		if(npcElement == null)
		{
			AllClose();
			yield break;
		}
		CommonUtilBase.CreateConnectDialog();

		//キャラクターステータスの取得
		yield return GetCharStat();

		//ジョブ情報の取得
		yield return GetJobStrageInfo();

		CommonUtilBase.DeleteConnectDialog();

		yield return Init();
		yield break;
	}


  IEnumerator Init()
  {
    //ボーナススキルの習得
    yield return LearningBonusSkill();

	 	yield return CreateWindow();
	}

  /// <summary>
  /// The grant list and dialog appear only when the server answers OK. Skill numbers missing from
  /// local data are skipped, and the known names are joined one per line after the header text. The
  /// coroutine waits until the dialog object is destroyed.
  /// </summary>
  IEnumerator LearningBonusSkill()
  {
    ReinCarnationLearningBonusSkillResponsePacket response = null;
    yield return CommonApi.ReincarnationBonusSkillLearningStart((obj) =>
    {
  	  response = obj;
    });

    if (response.result == ServerApiResult.OK) {
      string learningStr = string.Empty;
      for (int i = 0; i < response.learningSkillItemNoS.Length; i++) {
        SkillItemElement element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(response.learningSkillItemNoS[i]);
        if (element != null) {
          learningStr += string.Format("{0}\n", element.japanese_name);
        }
      }

      OkWindowExec okWindowExec = null;
      okWindowExec = OkWindowExec.CreateLabelScrollMenu((bool res) => {
        }, StringTable.GetStringTable(StringTable.TableData.ST_TERMINAL_ADVENTURE), (StringTable.GetStringTable(StringTable.TableData.ST_REINCARNATION_SKILL_LEARNING) + learningStr));
      yield return new WaitWhile(() => okWindowExec);
    }
  }

  /// <summary>
  /// The novice check comes first; every other job goes by the rank of its job data. For a
  /// first-graduate job, level 1 to reChangeJobMaxLv opens the re-job menu. Level
  /// canSecondJobChangeLevel and above leads to the second change or the unlock. Levels in between
  /// only get a message; with the defaults, level 40 falls in that gap.
  /// </summary>
  IEnumerator CreateWindow()
	{
		JobElement jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobNo);

		if (jobNo == NOVICE_NO)
		{
			yield return JobChangeMessage();
			// With the default minimum of 5, a level-4 novice sees only the NPC greeting and the
			// screen closes.
			if(firstJobChangeMinLv <= jobLv)
			{
				JobChangeMode win = JobChangeMode.Create();
				win.Init((bool res, bool isEquipStrip) =>
					{
						isSuccessJobChange = res;
						isEquipStripped = isEquipStrip;
						AllClose();
					}, JobChangeMode.Mode.FirstChange, jobNo);
			}
			else
			{
				AllClose();
			}
		}
		else if (jobInfo.jobRank == (int)EJobRank.FIRST_GRADUATE)
		{
			//転職可能レベルか
			if (jobLv <= reChangeJobMaxLv)
			{
				//転職可能メッセージ
				UGUI.PagedMessageWindow msg = UGUI.PagedMessageWindow.Create();
				msg.SetMessageInfo(textDictionary[(int)TEXT_KEY.JC_SKILL_RESET_MSG], npcElement.name);
				yield return new WaitWhile(() => msg);

				CreateJobMenuWindow();
				yield return new WaitWhile(() => jobMenuWindow.gameObject.activeSelf);
			}
			else if (jobLv >= canSecondJobChangeLevel)
			{
				if (isUnlock(jobInfo.id))
				{
					yield return StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
					CreateSecondJobChangeWindow();
					// Leaves without AllClose, because the second change window closes the screen
					// through its callback.
					yield break;
				}
				else
				{
					yield return StartCoroutine(PagedMassageExec(TEXT_LOCKUI));
					// 解放
					if (jobExp < needSecondJobChangeExp)
					{
						yield return StartCoroutine(PagedMassageExec(TEXT_NONJEXP));
					}
					else
					{
						yield return StartCoroutine(CheckSecondJobRelease(needSecondJobChangeExp));
					}
				}
			}
			else
			{
				yield return StartCoroutine(PagedMassageExec(TEXT_NONLV));
			}
			AllClose();
		}
		else if (jobInfo.jobRank == (int)EJobRank.SECONDARY_GRADUATE)
		{
			yield return CommonUtilBase.StartCoroutine(PagedMassageExec(TEXT_UNLOCKUI));
			CreateSecondJobChangeWindow();
		}

		yield break;
	}

	/// <summary>
	/// The confirm dialog shows the required and held experience, for example "100000/120000 JEXP".
	/// confirmIsYes and res start as refusal and NG, so a dialog closed without an answer, or a
	/// request whose callback never runs, counts as declined or failed. On success a modal notice
	/// and the unlock effect are shown. On failure a plain OK window is deactivated by its button
	/// and then destroyed here.
	/// </summary>
	IEnumerator CheckSecondJobRelease(int needJEXP)
	{
		var confirmIsYes = false;
		var confirmWindow = YesNoWindowWithFrame.Create((bool isYes) => {
			confirmIsYes = isYes;
		});
		confirmWindow.SetModal();
		confirmWindow.SetMsgLabel(
			StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION),
			StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION_COMMENT),
			needJEXP + "/" + jobExp + " JEXP", "");
		confirmWindow.SetButtonLabel(StringTable.GetStringTable(StringTable.TableData.ST_UI_YES), StringTable.GetStringTable(StringTable.TableData.ST_UI_NO));
		yield return new WaitWhile(() => confirmWindow);

		if (!confirmIsYes) {
			yield break;
		}

		ServerApiResult res = ServerApiResult.NG;
		yield return CommonApi.LiberationJobStart((result) => {
			res = result;
		}, jobNo);

		if (res == ServerApiResult.OK) {
			var okw = OKWindowWithFrame.Create();
			okw.SetModal();
			okw.SetMsg(StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION),
				StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION_COMP_TITLE),
				StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION_COMP_COMMENT)
			);
			EffectManager.inst.StartJob1Effect();
			yield return new WaitWhile(() => okw);
		} else {
			var windowObj = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			var okwindow = windowObj.AddComponent<OKWindow>();
			okwindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.ST_UI_OK));
			okwindow.SetText(StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION_FAILED_MSG),
				StringTable.GetStringTable(StringTable.TableData.ST_JOBDIALOG_LIBERATION_FAILED_MSG));
			okwindow.SetModal();

			yield return new WaitWhile(() => windowObj.activeSelf);
			GameObject.DestroyImmediate(windowObj);
		}
	} 

	/// <summary>
	/// Switches from the unlock or skill-list menu back to the second change window, destroying the
	/// open menus first so only one window stays on screen.
	/// </summary>
	public void ChangeSecondJobChange()
	{
		if (unlockWindow) NGUITools.Destroy(unlockWindow.gameObject);
		if (skillListWindow) NGUITools.Destroy(skillListWindow.gameObject);
		CreateSecondJobChangeWindow();
	}

	/// <summary>
	/// Replaces the second change window with the unlock menu for the given job.
	/// </summary>
	public void ChangeUnlock(JobElement element)
	{
		if (secondJobChangeWindow) NGUITools.Destroy(secondJobChangeWindow.gameObject);
		CreateUnlockMenuWindow(element);
	}

	/// <summary>
	/// The stored component is what CreateWindow waits on and what CloseTask destroys.
	/// </summary>
	void CreateJobMenuWindow()
	{
		jobMenuWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, JOBMENU_UI_PATH).GetComponent<JobMenuWindow>();
	}

	/// <summary>
	/// Opens the change window in second-change mode for the current job. Its callback records the
	/// result and whether equipment came off, then closes the whole screen.
	/// </summary>
	void CreateSecondJobChangeWindow()
	{
		secondJobChangeWindow = JobChangeMode.Create();
		secondJobChangeWindow.Init((bool res, bool isEquipStrip) =>
			{
				isSuccessJobChange = res;
				isEquipStripped = isEquipStrip;
				AllClose();
			}, JobChangeMode.Mode.Second, jobNo);
	}

	/// <summary>
	/// The menu's Init runs as a coroutine on this manager, so it stops if the manager's object is
	/// destroyed first.
	/// </summary>
	void CreateUnlockMenuWindow(JobElement element)
	{
		unlockWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, UNLOCKMENU_UI_PATH).GetComponent<SecondJobChangeUnlockMenu>();
		StartCoroutine(unlockWindow.Init(element));
	}

	void CreateSkillListWindow()
	{
		skillListWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, SKILLLISTMENU_UI_PATH).GetComponent<SecondJobChangeSkillListMenu>();
	}

	/// <summary>
	/// Closing runs as a coroutine, because it may first wait for the player to read the success
	/// message.
	/// </summary>
	public void AllClose()
	{
		StartCoroutine(CloseTask());
	}

	/// <summary>
	/// jobNo still holds the value read at start, so the novice branch means a first change was
	/// just made, and other jobs get the class-change completion text. jobName is formatted into
	/// either message. Each window is destroyed only if it still exists. Main UI visibility is
	/// restored only when NetManager is not reading the shop.
	/// </summary>
	IEnumerator CloseTask()
	{
		// 変更成功していた場合メッセージを表示
		if(isSuccessJobChange)
		{
			var msg = UGUI.PagedMessageWindow.Create();
			if (jobNo == NOVICE_NO) { //1の時は転職
				msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.JC_CHANGE_MSG], jobName), npcElement.name);
				EffectManager.inst.StartJobChangeEffect();
				UISoundManager.PlaySound(UISoundManager.SoundType.JobChange);
			} else { //それ以外はクラス名を唱える
				msg.SetMessageInfo(string.Format(textDictionary[(int)TEXT_KEY.REJOB_COMP_MSG], jobName), npcElement.name);
			}
			yield return new WaitWhile(() => msg);

      if (isEquipStripped) {
        // 一部装備外れましたよ！アラート
        UGUI.InformTextWindow.ShowText( StringTable.GetStringTable(StringTable.TableData.ST_SECONDARY_GRADUATE_UNEQUIP_ARTICLE_MES), false );
      }
		}
		if (jobMenuWindow) NGUITools.Destroy(jobMenuWindow.gameObject);
		if (unlockWindow) NGUITools.Destroy(unlockWindow.gameObject);
		if (skillListWindow) NGUITools.Destroy(skillListWindow.gameObject);
		if (secondJobChangeWindow) NGUITools.Destroy(secondJobChangeWindow.gameObject);

    if (!NetManager.inst.isAcShopReading) {
      //UIManagerが初期実行される前に設定した場合にはメインUIを出さない
      //(実行中に設定したものは装備変更されるバグがあるので)
      UIManager.MainUIVisible = true;
    }
    NGUITools.Destroy(gameObject);
		yield break;
	}

	/// <summary>
	/// The list is cleared first, so calling this again replaces the entries rather than
	/// duplicating them.
	/// </summary>
	public IEnumerator GetJobStrageInfo()
	{
		jobStrageList.Clear();

		//ジョブストレージの情報を取得
		yield return CommonApi.GetJobStrageList((infos) =>	
		{
			foreach (var info in infos)
			{
				jobStrageList.Add(info);
			}
		});
		yield break;
	}

	/// <summary>
	/// Shows the NPC's first message and waits until the player dismisses it.
	/// </summary>
	IEnumerator JobChangeMessage()
	{
		var msg = UGUI.PagedMessageWindow.Create();
		msg.SetMessageInfo(npcElement.message1, npcElement.name);
		yield return new WaitWhile(() => msg);
		yield break;
	}

	/// <summary>
	/// The level compared against every threshold is the status's inBaseLv, not a separate job
	/// level.
	/// </summary>
	public IEnumerator GetCharStat()
	{
		yield return CommonApi.GetCharaStatusStart((res) =>
		{
			jobNo = res.inJobNo;
			jobLv = res.inBaseLv;
			jobExp = res.inJobNowExp;

		});
	}
	/// <summary>
	/// The jobNo parameter shadows the field. It fetches equipment and inventory, installs the
	/// job's default shortcuts and equips a fitting weapon if needed. The equipment list is fetched
	/// again after that, so the avatar is rebuilt from the gear as it stands after any change.
	/// Skill-learning checks and skill boosts are reloaded last.
	/// </summary>
	public IEnumerator JobChangeSuccessTask(int jobNo)
	{
		EquipListResponsePacket eqResPacket = null;
		yield return CommonUtil.GetEquipList((listResult) => {
			eqResPacket = listResult;
		});
		InventoryListResponsePacket inventoryListResPacket = null;
		yield return CommonApi.GetInventoryItemListStart((listResult) => {
			inventoryListResPacket = listResult;
		});
		JobDefaultShortcutElement[] shortcutData =
			GlobalResources.GLOBAL_RESOURCES.jobDefaultShortcutData.Find((byte)jobNo);
		ShortCutManager.m_inst.SetShortcutData(inventoryListResPacket.inBag, shortcutData);
		// 武器が装備出来る状態ならば装備する
		yield return EquipUseWeapon(shortcutData, eqResPacket, inventoryListResPacket);
		//装備変更したアバターに架け替える
		yield return CommonUtil.GetEquipList((listResult) => {
			eqResPacket = listResult;
		});
		yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);

		yield return ShortCutManager.m_inst.ShortcutSkillLearningCheck();
    yield return PlayerController.inst.LoadSkillBoostList();
	}
	/// <summary>
	/// Returns early when there are no shortcuts, no skill shortcuts, or any skill already works
	/// with the current weapon types. Otherwise a non-zero left-hand item is taken off first, and
	/// the flow stops if the server refuses. A fitting weapon is then searched for and put in the
	/// right weapon slot.
	/// </summary>
	private IEnumerator EquipUseWeapon(IShortcutElement[] shortcutData,
		EquipListResponsePacket eqResPacket, InventoryListResponsePacket inventoryListResPacket)
	{
		// ショートカットが無ければ終了
		if (null == shortcutData)
		{ yield break; }

		byte nowTypeRight = PlayerController.inst.equip_weapon_category;
		byte nowTypeLeft = PlayerController.inst.left_weapon_type;
		byte nowDualType = PlayerController.inst.dual_weapon_type;
		// ショートカットに登録されているスキルを取得
		SkillItemElement[] skillItems = GetShortcutSkills(shortcutData);
		// 適正装備ならば終了
		if ( skillItems.Length == 0 ||
			CheckSkillCanUse(skillItems, nowTypeRight, nowTypeLeft, nowDualType))
		{ yield break; }

		// 左手に武器を持っていれば、武器を取る
		long leftItem = eqResPacket.inEquipItemList[(int)EquipPutOnRequestPacket.EquipPoint.WeaponL];
		if (leftItem != 0)
		{
			// 装備はずし
			EquipTakeOffResponsePacket equipTakeOffResPacket = null;
			yield return NetManager.inst.ExchangePacket(
				(EquipTakeOffResponsePacket dst) => equipTakeOffResPacket = dst,
				new EquipTakeOffRequestPacket(leftItem));
			if (equipTakeOffResPacket.inResult != (int)ServerApiResult.OK)
			{ yield break; }
			// 装備リスト取得
			yield return CommonUtil.GetEquipList((listResult) => {
				eqResPacket = listResult;
			});
		}
		// 有効武器装備状態にない
		// ジョブに応じた武器を装備
		nowTypeLeft = 0; nowDualType = 0;
		InventoryListResponsePacket.Bag? equipItem = GetUseableWeaponFromBag(inventoryListResPacket.inBag, skillItems, nowTypeLeft, nowDualType);
		if (!equipItem.HasValue)
		{ yield break; }
		// 有効装備状態になりました！
		yield return CommonUtil.ItemEquip((EquipPutOnResponsePacket ret) => {
		}, equipItem.Value, inventoryListResPacket.inBag,
		EquipPutOnRequestPacket.EquipPoint.WeaponR, eqResPacket);
	}

	/// <summary>
	/// Returns the first bag entry in bag order that has item data, is a weapon, and makes at least
	/// one target skill usable when held in the right hand. It returns null when none qualifies.
	/// </summary>
	private InventoryListResponsePacket.Bag? GetUseableWeaponFromBag(
		InventoryListResponsePacket.Bag[] bags, SkillItemElement[] targetSkills, byte leftType, byte dualType)
	{
		for (int i = 0; i < bags.Length; ++i)
		{
			// ID からアイテム情報を取得
			var itemEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(bags[i].itemNo);
			if (null == itemEle) { continue; }

			// 剣以外ならば無視、同じ物として持ってくるのはバグの元
			if (!itemEle.isWeapon) { continue; }

			// 武器を装備状態にしたときに使用可能かどうか判定
			if (!CheckSkillCanUse(targetSkills, itemEle.itemsubKind, leftType, dualType)) { continue; }

			// 装備可能な剣ならば装備する
			return bags[i];
		}
		return null;
	}

	/// <summary>
	/// Keeps only shortcut entries of the skill kind whose skill data exists, in shortcut order.
	/// The result is an empty array when none match.
	/// </summary>
	SkillItemElement[] GetShortcutSkills(IShortcutElement[] elements)
	{
		List<SkillItemElement> list = new List<SkillItemElement>();
		for (int i = 0; i < elements.Length; ++i)
		{
			IShortcutElement element = elements[i];
			// スキル以外ならば無視
			if (element.kind != (byte)ShortcutKind.Skill) { continue; }
			// スキルのデータからそのスキルの情報を取得
			var skillEle = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(element.id);
			if (null == skillEle) { continue; }
			list.Add(skillEle);
		}
		return list.ToArray();
	}

	/// <summary>
	/// True as soon as one skill is usable, and false for an empty array. The types are passed to
	/// IsUsedSkill in right, dual, left order.
	/// </summary>
	bool CheckSkillCanUse(SkillItemElement[] targetSkills, byte rightType, byte leftType, byte dualType)
	{
		for (int i = 0; i < targetSkills.Length; ++i)
		{
			// スキルが使用出来れば trueを返す
			if (targetSkills[i].IsUsedSkill(rightType, dualType, leftType))
			{ return true; }
		}
		return false;
	}

	/// <summary>
	/// Searches the fetched job list for the job number; an empty or unfetched list yields false.
	/// </summary>
	public bool isUnlock(int jobID)
	{
		foreach (var info in jobStrageList)
		{
			if (info.job_no == jobID) 
				return true;
		}
		return false;
	}

	/// <summary>
	/// Like isUnlock, but it also requires the job's skills to be complete.
	/// </summary>
	bool isMaster(int jobID)
	{
		foreach (var info in jobStrageList)
		{
			if (jobID == info.job_no && info.is_skill_complete)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true at most once per player and job. The job must be mastered with no master skill
	/// item set, and the read mark must not exist yet. The mark is written before returning true,
	/// so later calls return false.
	/// </summary>
	bool isMasterRegistMsg()
	{
		JobElement jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobNo);
		if (isMaster(jobInfo.id)) {
			var stInfo = jobStrageList.Find(inf => inf.job_no == jobNo);
			if (stInfo.master_skillitem_no == 0 && !IsMasterRegistMsgRead(jobInfo.id)) {
				MarkMasterRegistMsgAsRead(jobInfo.id);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only the key's presence is checked later; the stored 1 itself is never read.
	/// </summary>
	void MarkMasterRegistMsgAsRead(int jobId)
	{
		PlayerPrefs.SetInt(GetMasterRegistMsgReadKey(jobId), 1);
	}

	bool IsMasterRegistMsgRead(int jobId)
	{
		return PlayerPrefs.HasKey(GetMasterRegistMsgReadKey(jobId));
	}

	/// <summary>
	/// The key prefixes the player number, so each player keeps separate marks. For example, player
	/// 123 and job 7 give "123IsMasterRegistMsgRead_job7".
	/// </summary>
	string GetMasterRegistMsgReadKey(int jobId)
	{
		return String.Format(CultureInfo.InvariantCulture, "{0}IsMasterRegistMsgRead_job{1}",
            NetManager.inst.mainPlayer.playerNo, jobId);
	}

	/// <summary>
	/// Shows the NPC's second message, then closes the screen once it is dismissed.
	/// </summary>
	IEnumerator MessageTask()
	{
		var msg = UGUI.PagedMessageWindow.Create();
		msg.SetMessageInfo(npcElement.message2, npcElement.name);
		yield return new WaitWhile(() => msg);
		AllClose();
		yield break;
	}

	/// <summary>
	/// Looks up the NPC's text for one of the TEXT_ ids and waits until the message window is
	/// destroyed.
	/// </summary>
	IEnumerator PagedMassageExec(byte textID)
	{
		var msg = UGUI.PagedMessageWindow.Create();
		msg.SetMessageInfo(GlobalResources.GLOBAL_RESOURCES.npcTextData.GetText(npcElement.npcNo, textID), npcElement.name);
		yield return new WaitWhile(() => msg);
		yield break;
	}

}
