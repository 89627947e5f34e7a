/*
 * Runs a job-change preview screen. Create builds the component under the UI root, and Init has to
 * run before Start, because Start reads currentJobNo through the job Init looked up. Start loads
 * the window, wires listeners and selects the first job from a mode-specific candidate list.
 * Selecting a job loads a sample avatar with the player's face, hair and body settings plus that
 * job's default skills, and Update then replays or cycles the skill previews. The okay button runs
 * a confirm-then-server-call coroutine that reports (true, equipment stripped) and destroys this
 * object on success, cancel reports (false, false), and one isExecuting flag blocks input while
 * anything is pending.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JobChangeMode : MonoBehaviour
{
	/// <summary>
	/// Seconds a skill keeps being replayed before LoopSkillUpdate advances to the next skill in
	/// currentSkillList.
	/// </summary>
	const float changeIntervalOfSkillPreview = 10f;

	/// <summary>
	/// Accumulated by LoopSkillUpdate and reset to 0 when a job or skill icon is chosen or when the
	/// preview advances.
	/// </summary>
	private float previewElapsedTime;

	/// <summary>
	/// Assigned in CreateWindow; every panel property below reads through it, so they fail if used
	/// before Start.
	/// </summary>
	private PreviewJobChangeWindow window { get; set; }

	protected virtual SkillAvatarPreview avatarPreview
	{
		get { return window.avatarPreview; }
	}

	protected virtual JobChangeButtonPanel buttonPanel
	{
		get { return window.buttonPanel; }
	}
	
	protected virtual JobSkillSelectPanel skillPanel
	{
		get { return window.skillPanel; }
	}

	protected virtual JobDescriptionPanel descriptionPanel
	{
		get { return window.descriptionPanel; }
	}

	protected virtual JobSelectPanel selectPanel
	{
		get { return window.selectPanel; }
	}
	
	/// <summary>
	/// Fixed by Init; it chooses the candidate jobs, whether the okay button is wired and which
	/// change coroutine the button starts.
	/// </summary>
	public Mode mode { get; private set; }

	public JobElement currentJobElement { get; private set; }

	/// <summary>
	/// Throws if Init's FindByJobID lookup returned null.
	/// </summary>
	public int currentJobNo
	{
		get { return currentJobElement.id; }
	}

	/// <summary>
	/// Null until OnSelectJob first accepts a job, so selectedJobNo throws before then.
	/// </summary>
	public JobElement selectedJobElement { get; private set; }

	public int selectedJobNo
	{
		get { return selectedJobElement.id; }
	}

	/// <summary>表示中スキルリスト</summary>
	private List<SkillTreeNodeElement> currentSkillList { get; set; }
	/// <summary>最後にプレビュー実行したスキル</summary>
	private SkillTreeNodeElement lastInvokeSkill { get; set; }
	/// <summary>ヘルプ書籍要素</summary>
	private HelpBookElement helpBookElement { get; set; }

	/// <summary>エフェクトをロード済みのスキルリスト</summary>
	private List<SkillTreeNodeElement> effectLoadedSkillList { get; set; }
	/// <summary>スキルのエフェクトロードタスク</summary>
	private Coroutine effectLoadTask { get; set; }

	/// <summary>
	/// First argument is whether a job change succeeded, second whether the server reported
	/// equipment taken off; cancel sends (false, false).
	/// </summary>
	private Action<bool, bool> resultAction { get; set; }

	private JobWindowManager jobWindowManager { get { return JobWindowManager.instance; } }
	private EffectManager effectManager { get { return SceneManager.effectManager; } }

	/// <summary>
	/// Hides the whole window while confirm, failure or help screens are shown and restores it
	/// afterwards.
	/// </summary>
	private bool visible
	{
		get { return window.visible; }
		set { window.visible = value; }
	}
	/// <summary>
	/// Shared guard checked by every input handler, LoopSkillUpdate and the change coroutines; set
	/// during preview loads, dialogs, server calls and the help viewer, and cleared when each
	/// finishes.
	/// </summary>
	private bool isExecuting { get; set; }

	/// <summary>
	/// GetDispJobList builds a different candidate list for each value; SecondPreview never wires
	/// the okay button.
	/// </summary>
	public enum Mode
	{
		FirstChange,
		ReChange,
		SecondPreview,
		Second
	}
	
	/// <summary>
	/// Start runs only on a later frame, which leaves the caller time to call Init on the returned
	/// component.
	/// </summary>
	public static JobChangeMode Create()
	{
		GameObject instance = new GameObject("JobChageMode");
		instance.transform.SetParent(GameSystemBase.UIRoot.transform, false);

		return instance.AddComponent<JobChangeMode>();
	}

	public void Init(Action<bool, bool> resultAction, Mode mode, int currentJobNo)
	{
		this.resultAction = resultAction;
		this.mode = mode;
		this.currentJobElement = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);
	}

	/// <summary>
	/// The lists are created here so they exist before Start and before any handler can read them.
	/// </summary>
	void Awake()
	{
		currentSkillList = new List<SkillTreeNodeElement>();
		effectLoadedSkillList = new List<SkillTreeNodeElement>();
		CommonApiBase.AddDeleteUIObject(gameObject);
	}
	
	
	/// <summary>
	/// Order matters: the window must exist before the help button and listeners are set up, and a
	/// job is selected only when the candidate list is non-empty.
	/// </summary>
	void Start()
	{
		this.CreateWindow();
		this.SetHelpBookElement();
		this.RegistEvent();

		this.avatarPreview.ResetPreviewCamera(new Rect(0f, 0f, 1f, 1f));

		var jobList = this.GetDispJobList(this.mode, this.currentJobNo);

		if (jobList != null && jobList.Length > 0)
		{
			this.selectPanel.SetJobList(jobList);
			this.OnSelectJob(jobList[0]);
		}
		
		this.window.SetFocus();
	}

	    
	void Update()
	{
		this.LoopSkillUpdate();
	}
	
	/// <summary>
	/// The window is parented to the UI root rather than to this object, so it is destroyed
	/// explicitly.
	/// </summary>
	void OnDestroy()
	{
		this.UnregistEvent();
		if (this.window)
		{
			Destroy(window.gameObject);
		}
	}

	/// <summary>
	/// Instantiates the prefab from Resources and parents it to the UI root without keeping its
	/// world position.
	/// </summary>
	protected virtual void CreateWindow()
	{
		var prefab = Resources.Load("ui/JobChange/JobChangeWindow");
		var window = (GameObject)Instantiate(prefab);
		prefab = null;
		window.transform.SetParent(GameSystemBase.UIRoot.transform, false);
		this.window = window.GetComponent<PreviewJobChangeWindow>();
	}

	protected virtual void RegistEvent()
	{
		this.selectPanel.onSelectJob.AddListener(this.OnSelectJob);
		this.skillPanel.onClickSkillIcon.AddListener(this.OnClickSkillButton);
		this.buttonPanel.onBackButtonClick.AddListener(this.OnClickCancelButton);
		this.buttonPanel.onHelpButtonClick.AddListener(this.OnClickHelpButton);
		this.window.onBackKey.AddListener(this.OnClickCancelButton);

		// In SecondPreview the back button is moved to x = 0 and the okay button is hidden and
		// never given a listener.
		if (this.mode == Mode.SecondPreview)
		{
			//２次転職プレビューの場合は左寄せ
			var parentOkayTogglePos = this.buttonPanel.backButton.transform.localPosition;
			parentOkayTogglePos.x = 0;
			this.buttonPanel.backButton.transform.localPosition = parentOkayTogglePos;
			this.buttonPanel.okayButton.SetActive(false);
		}
		else
		{
			this.buttonPanel.onOkayButtonClick.AddListener(this.OnClickOkayButton);
		}
	}

	/// <summary>
	/// Each part is checked separately because the window or its children may already be gone, for
	/// example after a back key during skill cycling; the avatar preview is also ended and
	/// destroyed.
	/// </summary>
	protected virtual void UnregistEvent()
	{
		//スキル回し中にバックキーなどでウィンドウが消えた場合
		if (!this.window)
		{
			return;
		}
		
		if (this.selectPanel)
		{
			this.selectPanel.onSelectJob.RemoveListener(this.OnSelectJob);
		}

		if (this.skillPanel)
		{
			this.skillPanel.onClickSkillIcon.RemoveListener(this.OnClickSkillButton);
		}

		if (this.buttonPanel)
		{
			this.buttonPanel.onOkayButtonClick.RemoveListener(this.OnClickOkayButton);
			this.buttonPanel.onBackButtonClick.RemoveListener(this.OnClickCancelButton);
			this.buttonPanel.onHelpButtonClick.RemoveListener(this.OnClickHelpButton);
		}
		
		if (this.avatarPreview)
		{
			this.avatarPreview.PreviewEnd();
			Destroy(this.avatarPreview.gameObject);
		}

		this.window.onBackKey .RemoveListener(this.OnClickCancelButton);
	}

	/// <summary>
	/// Returns the selectable jobs for a mode, or null for any other mode, in which case Start
	/// selects nothing.
	/// </summary>
	private JobElement[] GetDispJobList(Mode mode, int currentJobNo)
	{
		switch (mode)
		{
			case Mode.FirstChange:
				return GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(currentJobNo);
			// Example: if current job 5 has former job 2, this returns every job whose former job
			// is 2 except 5; if job 5 is not found, jobs whose former id is 0 are used.
			case Mode.ReChange:
				var jobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);
				int preJobNo = 0;
				if (jobInfo != null)
				{
					preJobNo = (int)jobInfo.formerJobId;
				}

				JobElement[] jobElementLis = GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(preJobNo);
				return Array.FindAll(jobElementLis, element => { return element.id != currentJobNo; } );
			case Mode.SecondPreview:
				var newJobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);
				JobElement[] jobList = GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(currentJobNo);
				return Array.FindAll(jobList, element => { return element.id != newJobInfo.id; } );
			// A rank-1 job contributes itself plus its successors, while any other rank
			// contributes its former job plus that job's successors.
			case Mode.Second:
				var secondJobInfo = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo);

				List<JobElement> jobList2 = new List<JobElement>();

				if (secondJobInfo.jobRank == 1) 
				{
					//1次職の場合は現職業と2次職を選択可能にする
					jobList2.Add(GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(currentJobNo));
					jobList2.AddRange(GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer(currentJobNo));
				} 
				else 
				{
					//2次職の場合は転職前の1次職と同じ2次職の選択肢を表示する
					jobList2.Add(GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID((int)secondJobInfo.formerJobId));
					jobList2.AddRange(GlobalResources.GLOBAL_RESOURCES.jobData.FindElementsByFormer((int)secondJobInfo.formerJobId));
				}

				// The final filter removes every entry with the current job's id from the combined
				// list.
				return Array.FindAll(jobList2.ToArray(), element => { return element.id != secondJobInfo.id; } );
			default:
				return null;
		}
	}

	private void OnSelectJob(JobElement element)
	{
		if (this.isExecuting)
		{
			return;
		}

		//プレビュー後に表示されるため、まだロード中の場合は作業をせず戻る
		if (!this.avatarPreview.ModelLoadEnd)
		{
			return;
		}
		
		// Stays true until PreviewLoadTask finishes, so all input is ignored while the new job
		// loads.
		this.isExecuting = true;

		// A pending effect load for the previous job's skill is stopped so it cannot set
		// effectLoadTask or invoke a stale skill later.
		if (this.effectLoadTask != null)
		{
			StopCoroutine(this.effectLoadTask);
			this.effectLoadTask = null;
		}
		
		this.selectedJobElement = element;

		//ジョブ情報を更新
		this.descriptionPanel.SetJobInfo(element);
		
		//スキルインデックスを先頭に戻して再生時間も0に...
		this.previewElapsedTime = 0f;
		
		//スキル一覧を取得
		this.currentSkillList = this.GetDispSkillList(element.id);	
		// The skill panel and currentSkillList share the same list instance, which LoopSkillUpdate
		// later indexes.
		this.skillPanel.SetSkills(this.currentSkillList);
		this.selectPanel.SetSelect(element);
		
		//ロード
		StartCoroutine(this.PreviewLoadTask(element, this.currentSkillList));

		//二次転職
		if (mode == Mode.Second)
		{
			//解放済みの場合は説明を消す
			if (JobWindowManager.instance.isUnlock(element.id))
			{
				// In Second mode an unlocked job clears the description and gets one okay label,
				// and a locked job shows its description and another label.
				this.window.RemoveDesc();
				this.buttonPanel.okayLabel.text = StringTable.GetStringTable(StringTable.TableData.No3189);
			}
			else
			{
				this.window.SetDesc(element);
				this.buttonPanel.okayLabel.text = StringTable.GetStringTable(StringTable.TableData.No3188);
			}

			//現職業の場合は表示を薄くする
			if (element.id == currentJobNo)
			{
				// The label is grey when the selected job is the current job and white otherwise.
				this.buttonPanel.okayLabel.color = Color.gray;
			}
			else
			{
				this.buttonPanel.okayLabel.color = Color.white;
			}
		}
	}

	/// <summary>
	/// Each coroutine sets isExecuting synchronously on its first step, so a second click in the
	/// same frame is ignored.
	/// </summary>
	private void OnClickOkayButton()
	{
		if (this.isExecuting)
		{
			return;
		}
		
		switch (this.mode)
		{
			case Mode.FirstChange:
				StartCoroutine(JobFirstChangeExec());
				break;

			case Mode.ReChange:
				StartCoroutine(JobRechangeExec());
				break;
		
			case Mode.Second:
				//解放済みは転職モードへ
				if (JobWindowManager.instance.isUnlock(this.selectedJobNo))
				{
					// Unlocked jobs go through the confirm and server flow, while locked ones are
					// handed to JobWindowManager.ChangeUnlock.
					StartCoroutine(this.SecondJobChange());
				}
				//未解放の場合は情報ウィンドウを開く
				else
				{
					JobWindowManager.instance.ChangeUnlock(selectedJobElement);
				}
				break;
		}
	}

	private void OnClickCancelButton()
	{
		if (this.isExecuting)
		{
			return;
		}
		
		// Set before the callback so nothing else is handled before Destroy removes the object at
		// the end of the frame.
		this.isExecuting = true;

		//キャンセルを返す
		this.resultAction(false, false);
		
		//モードチェンジウィンドウを削除する
		Destroy(gameObject);
	}

	private void OnClickHelpButton()
	{
		if (this.isExecuting)
		{
			return;
		}

		// Without a help book this does nothing; SetHelpBookElement has already hidden the button
		// in that case.
		if (this.helpBookElement == null)
		{
			return;
		}
		
		this.isExecuting = true;

		// The viewer's callback clears isExecuting and shows the window again.
		this.window.visible = false;

		//書籍ビューワーを開く
		HelpContentExec.Create(
			result =>
			{
				this.isExecuting = false;
				this.window.visible = true;
			}, this.helpBookElement);
	}
	
	private void OnClickSkillButton(SkillTreeNodeElement element)
	{
		if (this.isExecuting)
		{
			return;
		}

		this.skillPanel.SetSelect(element);

		// The timer is reset so the chosen skill gets the full interval before cycling moves on.
		this.previewElapsedTime = 0f;
		this.StartSkillPreview(element);
	}

	/// <summary>
	/// Plays a skill at once if its effects are loaded, otherwise loads them first through
	/// SkillEffectLoadAndInvoke, which blocks input until the skill starts.
	/// </summary>
	void StartSkillPreview(SkillTreeNodeElement element)
	{
		if (this.isExecuting)
		{
			return;
		}

		//ロードが必要か確認する前に、まだロード中のタスクが存在する場合は先に処理を終了
		if (this.effectLoadTask != null)
		{
			// Only one effect load runs at a time; an interrupted load is not recorded in
			// effectLoadedSkillList, so it starts again next time.
			StopCoroutine(this.effectLoadTask);
			this.effectLoadTask = null;
		}

		//未ロードのものはロードしなければ再生できない
		if (!this.effectLoadedSkillList.Contains(element))
		{
			this.effectLoadTask = (StartCoroutine(this.SkillEffectLoadAndInvoke(element)));
		}
		else
		{
			this.InvokeSkill(element);
		}
	}
	
	//一次職転職
	private IEnumerator JobFirstChangeExec()
	{
		//防止処理
		if (this.isExecuting)
		{
			yield break;
		}
		
		// Flow: hide the window, wait for the yes/no answer, call JobChangeStart, then either run
		// the success task and report, or refresh equipment and show the failure dialog before
		// restoring the window and input.
		this.isExecuting = true;
		
		var result = false;
		this.visible = false;
		
		var dialog = CreateFirstChangeConfirmDialog((res) =>
		{
			result = res;
		});
		
		// The loop ends when the dialog is destroyed or deactivated; the object check also covers
		// a destroyed dialog.
		while (dialog  &&  dialog.activeSelf)
		{
			yield return null;
		}
		
		Destroy (dialog);
		
		// A "no" answer skips the server call and falls through to restoring the window.
		if (result)
		{
			var equipStripped = false;
			// Starts as a failure code, so the result counts as failed unless the callback reports
			// ApiOk.
			var changeResult = ServerApiResult.ApiCommonNg;
			
			CommonUtilBase.CreateConnectDialog();
			
			//初回転職をコール
			yield return CommonApi.JobChangeStart(
				(apiResult, _takeOff) =>
				{
					changeResult = apiResult;
					// A server value of 1 means equipment was taken off; it is passed to
					// resultAction on success.
					equipStripped = _takeOff == 1;
				}, this.selectedJobNo);
			
			if (changeResult == ServerApiResult.ApiOk)
			{
				//転職成功処理を行う
				jobWindowManager.jobName = this.selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(JobWindowManager.instance.JobChangeSuccessTask(selectedJobNo));
				
				CommonUtilBase.DeleteConnectDialog();

				//一次転職成功
				this.resultAction(true, equipStripped);
				
				// The success path exits without clearing isExecuting or showing the window
				// because this object is being destroyed.
				Destroy(gameObject);
				
				yield break;
			}
			
			//失敗
			yield return CommonUtilBase.StartCoroutine(JobChangeFailureTask(this.selectedJobNo));
			
			// The connect dialog opened before the server call stays up through the failure
			// refresh and closes only here.
			CommonUtilBase.DeleteConnectDialog();
			
			var okWindow = CreateFirstChangeFailDialog();
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			
			//overwriteを使用するが、再び使わないと思いたいのでdestroyする
			Destroy(okWindow);
		}
		
		this.visible = true;
		this.isExecuting = false;
	}
	
	/// <summary>
	/// 転職確認ダイアログを作成する
	/// </summary>
	private GameObject CreateFirstChangeConfirmDialog(Action<bool> res)
	{
		// Builds a modal yes/no window whose ResFunc receives the answer; the warning line is
		// wrapped in colour tags and the texts come from jobWindowManager.textDictionary.
		var yesnoWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var yesNoWindow = yesnoWindow.AddComponent<YesNoWindow>();
		yesNoWindow.ResFunc = res;
		yesNoWindow.SetModal(); 
		
		//Textにテキスト反映
		var text = string.Format(jobWindowManager.textDictionary[12], this.selectedJobElement.name);
		yesNoWindow.SetText(jobWindowManager.textDictionary[10], text + "\n\n[FF0000]" + jobWindowManager.textDictionary[13] + "[FFFFFF]");
		
		yesNoWindow.SetButtonText(jobWindowManager.textDictionary[11], jobWindowManager.textDictionary[35]);
		return yesnoWindow;
	}
	
	/// <summary>
	/// 初回転職失敗ウィンドウ
	/// </summary>
	private GameObject CreateFirstChangeFailDialog()
	{
		var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		var okWindowComponent = okWindow.AddComponent<OKWindow>();
		okWindowComponent.SetModal();
		
		okWindowComponent.SetText(jobWindowManager.textDictionary[14], jobWindowManager.textDictionary[15]);
		
		return okWindow;
	}

	//２次転職以降
	private IEnumerator JobRechangeExec()
	{
		//防止処理
		if (this.isExecuting)
		{
			yield break;
		}
		
		// Same flow as JobFirstChangeExec except that the server call is BeginnerJobChangeStart
		// and the confirm text names both jobs.
		this.isExecuting = true;
		
		var result = false;
		this.visible = false;

		var dialog = CreateRechangeConfirmDialog((res) =>
		{
			result = res;
		});
		
		while (dialog  &&  dialog.activeSelf)
		{
			yield return null;
		}
		
		Destroy (dialog);

		if (result)
		{
			bool equipStripped = false;
			ServerApiResult changeResult = ServerApiResult.ApiCommonNg;
			
			CommonUtilBase.CreateConnectDialog();
			
			//初回転職をコール
			yield return CommonApi.BeginnerJobChangeStart(
				(apiResult, _takeOff) =>
				{
					changeResult = apiResult;
					equipStripped = (_takeOff == 1);
				}, this.selectedJobNo);
			
			if (changeResult == ServerApiResult.ApiOk)
			{
				//成功処理
				jobWindowManager.jobName = this.selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(JobWindowManager.instance.JobChangeSuccessTask(selectedJobNo));
				
				CommonUtilBase.DeleteConnectDialog();

				//プレビューがOKを返したことを伝えて閉じる
				this.resultAction(true, equipStripped);
				
				Destroy(gameObject);
				
				yield break;
			}
			
			//失敗
			yield return CommonUtilBase.StartCoroutine(JobChangeFailureTask(this.selectedJobNo));
			
			CommonUtilBase.DeleteConnectDialog();
			
			//失敗表示
			var okWindow = CreateRechangeFailDialog();
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			
			//overwriteを使用するが、再び使わないと思いたいのでdestroyする
			Destroy(okWindow);
		}
		
		this.visible = true;
		this.isExecuting = false;
	}
	
	/// <summary>
	/// 転職確認ダイアログを作成する
	/// </summary>
	private GameObject CreateRechangeConfirmDialog(Action<bool> res)
	{
		var yesnoWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var yesNoWindow = yesnoWindow.AddComponent<YesNoWindow>();
		yesNoWindow.ResFunc = res;
		yesNoWindow.SetModal(); 
		
		//Textにテキスト反映
		var beforeJob = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(jobWindowManager.jobNo);
		var changeJob = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(this.selectedJobNo);
		var text = string.Format(jobWindowManager.textDictionary[31], beforeJob, changeJob);
		yesNoWindow.SetText(jobWindowManager.textDictionary[10], text + "\n\n[FF0000]" + jobWindowManager.textDictionary[32] + "[FFFFFF]");
		
		yesNoWindow.SetButtonText(jobWindowManager.textDictionary[11], jobWindowManager.textDictionary[35]);
		return yesnoWindow;
	}
	
	/// <summary>
	/// 転職失敗ウィンドウ
	/// </summary>
	private GameObject CreateRechangeFailDialog()
	{
		var okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
		var okWindowComponent = okWindow.AddComponent<OKWindow>();
		okWindowComponent.SetModal();
		
		okWindowComponent.SetText(jobWindowManager.textDictionary[14], jobWindowManager.textDictionary[15]);
		
		return okWindow;
	}

	#region Second
	
	/// <summary>
	/// Second mode's version of the same flow: JobChangeStart with the selected job, StringTable
	/// texts in the confirm dialog, and the failure dialog from CreateRechangeFailDialog.
	/// </summary>
	private IEnumerator SecondJobChange()
	{
		//防止処理
		if (this.isExecuting)
		{
			yield break;
		}
		
		this.isExecuting = true;
		
		var result = false;
		this.visible = false;
		
		var dialog = CreateSecondConfirmDialog((res) =>
		                                    {
			result = res;
		});
		
		while (dialog  &&  dialog.activeSelf)
		{
			yield return null;
		}
		
		Destroy (dialog);
		
		if (result)
		{
			bool equipStripped = false;
			ServerApiResult changeResult = ServerApiResult.ApiCommonNg;
			
			CommonUtilBase.CreateConnectDialog();
			
			//転職をコール
			yield return CommonApi.JobChangeStart(
				(apiResult, _takeOff) =>
				{
					changeResult = apiResult;
					equipStripped = (_takeOff == 1);
				}, this.selectedJobElement.id);
			
			if (changeResult == ServerApiResult.ApiOk)
			{
				//成功処理
				jobWindowManager.jobName = this.selectedJobElement.name;
				yield return CommonUtilBase.StartCoroutine(JobWindowManager.instance.JobChangeSuccessTask(selectedJobNo));
				
				CommonUtilBase.DeleteConnectDialog();
				
				//プレビューがOKを返したことを伝えて閉じる
				this.resultAction(true, equipStripped);
				
				Destroy(gameObject);
				
				yield break;
			}
			
			//失敗
			yield return CommonUtilBase.StartCoroutine(JobChangeFailureTask(this.selectedJobNo));
			
			CommonUtilBase.DeleteConnectDialog();
			
			//失敗表示
			var okWindow = CreateRechangeFailDialog();
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			
			//overwriteを使用するが、再び使わないと思いたいのでdestroyする
			Destroy(okWindow);
		}
		
		this.visible = true;
		this.isExecuting = false;
	}
	
	/// <summary>
	/// 転職確認ダイアログを作成する
	/// </summary>
	private GameObject CreateSecondConfirmDialog(Action<bool> res)
	{
		var yesnoWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		var yesNoWindow = yesnoWindow.AddComponent<YesNoWindow>();
		yesNoWindow.ResFunc = res;
		yesNoWindow.SetModal(); 
		
		//Textにテキスト反映
		var beforeJob = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(this.currentJobNo);
		var changeJob = GlobalResources.GLOBAL_RESOURCES.jobData.GetFullName(this.selectedJobNo);
		var text = string.Format(StringTable.GetStringTable(StringTable.TableData.No2203), beforeJob, changeJob);
		yesNoWindow.SetText(StringTable.GetStringTable(StringTable.TableData.No2169), text + "\n\n[FF0000]" + StringTable.GetStringTable(StringTable.TableData.No2204) + "[FFFFFF]");
		yesNoWindow.SetButtonText(StringTable.GetStringTable(StringTable.TableData.No2170), StringTable.GetStringTable(StringTable.TableData.No2171));
		return yesnoWindow;
	}
	
	#endregion

	/// <summary>
	/// Fetches the equipment list, then the inventory, one after the other, and reapplies them to
	/// the field player's avatar; the last step needs both results.
	/// </summary>
	private IEnumerator JobChangeFailureTask(int jobNo)
	{
		// jobChangeStart完了していた場合、
		// 装備情報を取り寄せて独時UI表示状態も表示状態へ復旧させる。
		EquipListResponsePacket eqResPacket = null;
		yield return CommonUtil.GetEquipList(result => eqResPacket = result);

		// 所持品情報も取り寄せておく
		InventoryListResponsePacket inventoryListResPacket = null;
		yield return CommonApi.GetInventoryItemListStart(result => inventoryListResPacket = result);

		// Casts the current player controller to FieldPlayerController and uses the inventory's
		// inBag.
		yield return AvatarUtil.SetAvatarTask((FieldPlayerController)PlayerController.inst, eqResPacket, inventoryListResPacket.inBag);
	}
	
	/// <summary>
	/// Skipped when the model has not finished loading or the element is null, so lastInvokeSkill
	/// keeps its previous value.
	/// </summary>
	private void InvokeSkill(SkillTreeNodeElement element)
	{
		//準備ができている場合の場合プレビュー
		if (this.avatarPreview.ModelLoadEnd  &&  element != null)
		{
			this.avatarPreview.StartSkill(element.skillItem, 0);
			// LoopSkillUpdate finds its place in currentSkillList from this value.
			this.lastInvokeSkill = element;
		}
	}

	/// <summary>
	/// Each frame with no attack running and no load pending, this restarts the last skill or, once
	/// the interval has passed, the next one.
	/// </summary>
	void LoopSkillUpdate()
	{
		if (isExecuting)
		{
			return;
		}

		// Time keeps accumulating while a skill animation plays, so the interval counts from the
		// last reset, not from when an attack ends.
		this.previewElapsedTime += Time.deltaTime;

		if (this.avatarPreview.isAttacking || effectLoadTask != null)
		{
			return;
		}
		
		// Cycling stays idle until some skill has been invoked for the current list.
		if (this.currentSkillList == null || this.currentSkillList.Count == 0 || this.lastInvokeSkill == null)
		{
			return;
		}
		
		// A lastInvokeSkill from a previous job is not in the new list, so nothing restarts until
		// a skill of this job is invoked.
		var index = this.currentSkillList.IndexOf(this.lastInvokeSkill);
		if (index < 0)
		{
			return;
		}
			
		var skillIndex = index;
		
		if (this.previewElapsedTime >= changeIntervalOfSkillPreview)
		{
			this.previewElapsedTime = 0f;
			//一定時間経過した場合は次のスキルでプレビュー開始
			skillIndex = (index + 1 == this.currentSkillList.Count) ? 0 : index + 1;
			this.skillPanel.SetSelect(this.currentSkillList[skillIndex]);
		}
		
		this.StartSkillPreview(this.currentSkillList[skillIndex]);
	}

	/// <summary>
	/// Returns the job's skill-tree nodes in the order of its default skill list; no default list
	/// gives an empty list.
	/// </summary>
	private List<SkillTreeNodeElement> GetDispSkillList(int jobNo)
	{
		//職業に該当するスキルリストを取得する
		var appendSkillList = GlobalResources.GLOBAL_RESOURCES.skillTreeNodeList.FindAll(ele => { return ele.jobNo == jobNo; });
		
		//再順位
		var resultList = new List<SkillTreeNodeElement>();

		//対象職業のデフォルト習得可能スキル一覧を取得してひもづける
		var defaultSkillList = GlobalResources.GLOBAL_RESOURCES.jobDefaultSkillData.Find((byte)jobNo);
		if (defaultSkillList != null)
		{
			for (var i = 0; i < defaultSkillList.Length; i++)
			{
				var itemNo = defaultSkillList[i];
				// Default skills with no matching node are skipped, and if several nodes match,
				// Find takes the first.
				var find = appendSkillList.Find(ele => { return ele.skillItem.skill_item_no == itemNo; });
				if (find != null)
				{
					resultList.Add(find);
				}
			}
		}

		return resultList;
	}

	/// <summary>
	/// プレビュー用のアバターのロードおよびはじめのスキルロードを行う
	/// </summary>
	private IEnumerator PreviewLoadTask(JobElement element, List<SkillTreeNodeElement> skillList)
	{
		// Blocks input and shows the connect dialog while the avatar loads; only the first skill's
		// effects are awaited here, and the rest load on demand in StartSkillPreview.
		this.isExecuting = true;
		
		//先にモーダルウィンドウ切り替えしているのでユーザーがやり直せないように処理
		CommonUtilBase.CreateConnectDialog();

		//プレビューを作る
		var jobExampleAvatar = GlobalResources.GLOBAL_RESOURCES.jobExampleAvatarData.Find((byte)element.id);
		// Jobs without sample avatar data start from AvatarDisplay.CreateNull.
		var avatarDisplay = (jobExampleAvatar == null) ? AvatarDisplay.CreateNull() : jobExampleAvatar.avatarDisplay;

		//顔の識別番号は反映しないとエラー
		avatarDisplay.face_id = PlayerController.inst.GetAvatar.face_id;
		// Face, hair and body values are copied from the player's current avatar into the sample
		// one.
		avatarDisplay.sex_no = PlayerController.inst.GetAvatar.sex_no;
		avatarDisplay.face_id_org = PlayerController.inst.GetAvatar.face_id_org;
		avatarDisplay.hair_id = PlayerController.inst.GetAvatar.hair_id;
		avatarDisplay.hair_id_org = PlayerController.inst.GetAvatar.hair_id_org;
		avatarDisplay.hair_color = PlayerController.inst.GetAvatar.hair_color;
		avatarDisplay.hair_color_id_org = PlayerController.inst.GetAvatar.hair_color_id_org;
		avatarDisplay.body_color = PlayerController.inst.GetAvatar.body_color;
		avatarDisplay.body_color_id_org = PlayerController.inst.GetAvatar.body_color_id_org;
		this.avatarPreview.PreviewStart(avatarDisplay);
		
		// The preview stays hidden until the model has loaded and is shown again below.
		this.window.previewVisible = false;

		//先頭のだけはロード完了を待つ必要がある
		if (skillList.Count > 0  &&  !this.effectLoadedSkillList.Contains(skillList[0]))
		{
			// Loaded only if the first skill exists and is not yet in effectLoadedSkillList.
			yield return SkillEffectLoadTask(skillList[0]);
		}

		//このあとはプレビューが再生開始されたあとにロードを行う必要はないので、Modelのロードが完了したあとを待つ
		yield return new WaitUntil(() => this.avatarPreview.ModelLoadEnd);
		
		this.window.previewVisible = true;

		CommonUtilBase.DeleteConnectDialog();
		
		//終了。ちらついて目立たないようにモーダルウィンドウ切り替え直後にスキルを使用する
		this.InvokeSkill(this.skillPanel.selectedSkillElement);
		// Cleared only after the skill is started, which lets LoopSkillUpdate and input run again.
		this.isExecuting = false;
	}

	private IEnumerator SkillEffectLoadAndInvoke(SkillTreeNodeElement element)
	{
		this.isExecuting = true;
		
		yield return SkillEffectLoadTask(element);
		
		//終了。ちらついて目立たないようにモーダルウィンドウ切り替え直後にスキルを使用する
		this.InvokeSkill(element);
		this.isExecuting = false;
		// Cleared last so LoopSkillUpdate resumes, since it waits while effectLoadTask is set.
		this.effectLoadTask = null;
	}

	/// <summary>
	/// Loads every effect the skill needs for the preview model's current weapons and records the
	/// skill as loaded once all of them finish.
	/// </summary>
	private IEnumerator SkillEffectLoadTask(SkillTreeNodeElement element)
	{
		var rightWeaponEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.rightweapon_id_org);
		var leftWeaponEle = GlobalResources.GLOBAL_RESOURCES.itemData.find(avatarPreview.PreviewModel.GetAvatar.leftweapon_id_org);

		// A missing weapon item counts as category 0.
		int rightWeaponCategory = (rightWeaponEle != null) ? rightWeaponEle.ItemSubKindId : 0;
		int leftWeaponCategory = (leftWeaponEle != null) ? leftWeaponEle.ItemSubKindId : 0;
		
		// Weapon categories matter because derived skills, and their effects, depend on the right
		// and left weapon types.
		var effectList = GetEffectElementsFromSkillTree(element, rightWeaponCategory, leftWeaponCategory);

		//グラフィック品質に応じたエフェクトを取得する
		var quality = SceneManager.inst.GetEffectQualityType(-1);
		
		// Effects load one after another at the quality chosen by GetEffectQualityType(-1).
		for (var i = 0; i < effectList.Count; i++)
		{
			yield return effectManager.LoadEffectPrehabStart(effectList[i], quality);
		}
		
		// Reached only if the coroutine runs to the end, so a stopped load leaves the skill
		// unmarked.
		this.effectLoadedSkillList.Add(element);
	}
	
	/// <summary>
	/// Expands the node's skill ids with their derived skills for the given weapon types, then
	/// collects their effects.
	/// </summary>
	private static List<EffectElement> GetEffectElementsFromSkillTree(SkillTreeNodeElement skill, int right_weapon_type, int left_weapon_type)
	{
		List<SkillElement> recreaceSkillList = SkillElement.GetSkillElementsAddDeriveSkills(skill.skillItem.GetSkillIds(), right_weapon_type, left_weapon_type);
		return SkillElement.GetEffectsBySkills(recreaceSkillList);
	}
	
	/// <summary>
	/// Same as GetEffectElementsFromSkillTree for a whole list, merging the skill ids first so each
	/// id is requested once.
	/// </summary>
	private static List<EffectElement> GetEffectElementsFromSkillTreeList(List<SkillTreeNodeElement> skillList, int right_weapon_type, int left_weapon_type)
	{
		List<string> skillIdList = new List<string>();
		
		//必要となるスキルIDリストを作成
		for (int i = 0; i < skillList.Count; i++)
		{
			var sklTreeNodeElm = skillList[i];
			var item = sklTreeNodeElm.skillItem;
			
			AddRangeUnique(skillIdList, item.GetSkillIds());
		}
		
		List<SkillElement> recreaceSkillList = SkillElement.GetSkillElementsAddDeriveSkills(skillIdList, right_weapon_type, left_weapon_type);
		return SkillElement.GetEffectsBySkills(recreaceSkillList);
	}	
	
	private void SetHelpBookElement()
	{
		// Second mode uses the second-change help content, and every other mode uses the
		// first-change one.
		var contentId = this.mode == Mode.Second ? UiWindowNameEnum.JobSecondChangePreviewWindow : UiWindowNameEnum.JobFirstChangePreviewWindow;
		
		// A help book is looked up only when an entry exists and is enabled.
		var contentInvite = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(contentId);
		if (contentInvite.HasValue)
		{
			if (contentInvite.Value.isEnable)
			{
				this.helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInvite.Value.help_book_id);
			}
		}

		//null等、ない場合はボタンごと非表示にする
		if (this.helpBookElement == null)
		{
			// Without a help book the button is hidden, and OnClickHelpButton also returns early.
			this.buttonPanel.helpButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Appends the items of target not already in inst, keeping their order; because the growing
	/// list is checked, duplicates inside target are skipped too, so [a] plus [b, a, b] gives [a,
	/// b].
	/// </summary>
	private static void AddRangeUnique<T> (List<T> inst, IList<T> target)
	{
		for (int i = 0; i < target.Count; i++)
		{
			if (inst.Contains(target[i]))
			{
				continue;
			}
			
			inst.Add(target[i]);
		}
	}
}
