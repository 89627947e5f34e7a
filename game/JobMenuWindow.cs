/*
 * Drives a menu panel offering status reset, skill reset, job re-change, second-job preview and
 * close. OnChildClick dispatches on the clicked child's name. Each action is a coroutine that does
 * the following: it hides the panel's children with ActiveOnOff(false), shows a modal confirmation
 * and polls until that window is deactivated. It then either awaits a server coroutine and shows a
 * result window, or hands off to JobChangeMode, whose callback runs JobChangeMsgTask. All label
 * and message text comes from JobWindowManager.instance's textDictionary. m_isBackKey is shared
 * state that keeps OnBackKey from closing the panel while a sub-dialog is up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UGUI;

/// <summary>
/// 転職メニューウィンドウ
/// </summary>
public class JobMenuWindow : UiPanelControl
{
	// ラベル関連
	[SerializeField] private UILabel m_TitleLabel;
	[SerializeField] private UILabel m_SkillResetButtonLabel;
	[SerializeField] private UILabel m_StatusResetButtonLabel;
	[SerializeField] private UILabel m_ReJobChangeResetButtonLabel;
	[SerializeField] private UILabel m_SecoundJobPreviewButtonLabel;
	[SerializeField] private UILabel m_CloseButton;

	/// <summary>
	/// バックキーを押したかどうか
	/// </summary>
	private bool m_isBackKey = false;
	/// <summary>
	/// 転職シーン管理
	/// </summary>
	private JobWindowManager jobWindowManager
	{
		// Read on every access, so the manager must exist whenever a label is filled or a dialog
		// is built.
		get { return JobWindowManager.instance; }
	}

	protected override void Awake()
	{
		// Focus is set in Awake, before Start fills the labels; it needs only the serialized label
		// references, whose parents are the focus targets.
		base.Awake();
		//フォーカスをセットする
		SetFocus();
	}

	void Start()
	{
		//テキストセット
		m_TitleLabel.text = jobWindowManager.textDictionary[3];
		m_SkillResetButtonLabel.text = jobWindowManager.textDictionary[2];
		m_StatusResetButtonLabel.text = jobWindowManager.textDictionary[0];
		m_ReJobChangeResetButtonLabel.text = jobWindowManager.textDictionary[1];
		m_SecoundJobPreviewButtonLabel.text = jobWindowManager.textDictionary[4];
		m_CloseButton.text = jobWindowManager.textDictionary[34];

		// The back key stays inert until the labels have been filled.
		m_isBackKey = true;
	}

	/// <summary>
	/// 子オブジェクトがクリックされた時の処理
	/// </summary>
	/// <param name="component"></param>
	public override void OnChildClick(GameObject component)
	{
		// Dispatch is by GameObject name, so a renamed button in the prefab no longer triggers its
		// action; unmatched names do nothing.
		switch (component.name)
		{
			case "StatusResetButton":
				StartCoroutine(ClickStatusButton());
				break;
			case "JobChangeButton":
				StartCoroutine(ClickJobChangeButton());
				break;
			case "SkillResetButton":
				StartCoroutine(ClickSkillResetButton());
				break;
			case "SecoundJobPreviewButton":
				StartCoroutine(ClickSecoundJobPreviewButton());
				break;
			case "CloseButton":
				// Deactivates rather than destroys the panel.
				gameObject.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// バックキーが押された時の処理
	/// </summary>
	public override void OnBackKey()
	{
		if (m_isBackKey)
		{
			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ステータスリセットボタンX時の処理
	/// </summary>
	IEnumerator ClickStatusButton()
	{
		// Hide the menu's children and block the back key while the confirmation is open.
		ActiveOnOff(false);
		//YesNoウィンドウ作成
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
		window.SetModal();
		window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
		window.SetText(jobWindowManager.textDictionary[23], jobWindowManager.textDictionary[24]);
		// The loop ends once the confirmation window is deactivated, after which m_result holds
		// the answer.
		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		bool result = window.m_result;
		// The answer is read before destroying the window, since the component goes with it.
		DestroyImmediate(YNWindow);
		//応答結果がはい
		if (result)
		{
			// Preset so that, if the callback never assigns a value, the result stays non-Success
			// and the failure text is shown.
			ServerApiResult apiResult = ServerApiResult.Normal;
			//通信中画面作成
			CommonUtilBase.CreateConnectDialog();
			//結果返却用コールバック
			System.Action<ServerApiResult> callback = (ServerApiResult statusResetResult) => { apiResult = statusResetResult; };
			//ステータスリセットAPIを呼ぶ
			yield return CommonApi.BeginnerStatusResetStart(callback);
			//通信中画面削除
			CommonUtilBase.DeleteConnectDialog();
			//結果表示ウィンドウ作成
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetModal();
			// Any result other than Success, including the Normal preset, shows the failure
			// message.
			if (apiResult == ServerApiResult.Success)
			{
				okw.SetText(jobWindowManager.textDictionary[25], jobWindowManager.textDictionary[26]);
			}
			else
			{
				okw.SetText(jobWindowManager.textDictionary[27], jobWindowManager.textDictionary[28]);
			}
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			DestroyImmediate(okWindow);
			// On a confirmed reset the menu closes instead of reappearing.
			this.gameObject.SetActive(false);
		}
		//応答結果がいいえ
		else
		{
			// Declined: show the menu again and re-enable the back key.
			ActiveOnOff(true);
		}
	}

	/// <summary>
	/// スキルリセットボタンX時の処理
	/// </summary>
	IEnumerator ClickSkillResetButton()
	{
		ActiveOnOff(false);
		//YesNoウィンドウ作成
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
		window.SetModal();
		window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
		// Colour codes wrap the texts, so the part after the first code is drawn red and colour
		// then returns to white.
		window.SetText(jobWindowManager.textDictionary[16], jobWindowManager.textDictionary[17] + "[FF0000]\n" + jobWindowManager.textDictionary[18] + "[FFFFFF]");
		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		bool result = window.m_result;
		DestroyImmediate(YNWindow);
		//応答結果がはい
		if (result)
		{
			// Normal stays if the callback does not assign a result.
			ServerApiResult resetResult = ServerApiResult.Normal;
			//通信中画面作成
			CommonUtilBase.CreateConnectDialog();
			//スキルリセットAPIを呼ぶ
			yield return CommonApi.LerningSkillResetStart((skillResetResult) =>
			{
				resetResult = skillResetResult;
			}
			);
			//通信中画面削除
			CommonUtilBase.DeleteConnectDialog();
			//結果表示ウィンドウ作成
			GameObject okWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/PlayerTower/EditTowerMember/OKWindow");
			OKWindow okw = okWindow.AddComponent<OKWindow>();
			okw.SetModal();
			//結果がSuccess
			if (resetResult == ServerApiResult.Success)
			{
				//ショートカットからスキルを削除
				RemoveSkill();
				// Shortcut skills are cleared only after the server reports Success.
				okw.SetText(jobWindowManager.textDictionary[19], jobWindowManager.textDictionary[20]);
			}
			//結果がNormal
			else if (resetResult == ServerApiResult.Normal)
			{
				// Normal, the preset value, gets its own message; results that are neither value
				// set no text here.
				okw.SetText(jobWindowManager.textDictionary[21], jobWindowManager.textDictionary[22]);
			}
			//ウィンドウを閉じるまで待つ
			while (okWindow.activeSelf)
			{
				yield return null;
			}
			DestroyImmediate(okWindow);
			this.gameObject.SetActive(false);
		}
		//応答結果がいいえ
		else
		{
			ActiveOnOff(true);
		}
	}

	/// <summary>
	/// ショートカットからスキルを削除
	/// </summary>
	void RemoveSkill()
	{
		// Indices are collected first and reset in a separate pass, so ShortcutReset is not called
		// during the foreach over the same data.
		List<int> removeList = new List<int>();
		int index = 0;
		//ショートカットが格納されているリストをループさせる
		foreach (ShortcutData data in ShortCutManager.m_inst.myCharaShortcut.shortcutData)
		{
			//スキルだったらインデックスをリストに追加
			if (data.kind == ShortcutKind.Skill) removeList.Add(index);
			// index tracks the slot position because foreach gives none; e.g. kinds [non-skill,
			// Skill, Skill] yield removeList [1, 2].
			index++;
		}
		//インデックス分ループさせる
		for (int i = 0; i < removeList.Count; ++i)
		{
			//インデックスでリセット
			ShortCutManager.m_inst.ShortcutReset(removeList[i]);
		}
		//ショートカットボタンを更新
		ShortCutManager.m_inst.ShortCutButtonUpdate();
	}

	/// <summary>
	/// 転職し直しボタンX時の処理
	/// </summary>
	IEnumerator ClickJobChangeButton()
	{
		ActiveOnOff(false);
		//YesNoウィンドウ作成
		GameObject YNWindow = CommonApiBase.CreateUi("UI Root (2D)", "ui/JobWindow/YesNoWindow");
		YesNoWindow window = YNWindow.AddComponent<YesNoWindow>();
		window.SetModal();
		window.SetButtonText(jobWindowManager.textDictionary[36], jobWindowManager.textDictionary[37]);
		window.SetText(jobWindowManager.textDictionary[29], jobWindowManager.textDictionary[30]);
		while (YNWindow.activeSelf)
		{
			yield return null;
		}
		bool result = window.m_result;
		DestroyImmediate(YNWindow);
		//応答結果がはい
		if (result)
		{
			// A confirmed re-change hands control to JobChangeMode; the menu's children stay
			// hidden until its callback runs JobChangeMsgTask.
			var mode = JobChangeMode.Create();
			mode.Init((bool res, bool take_off) =>
			{
				// Unity's overloaded bool check skips the follow-up if this menu was destroyed
				// before the callback fires.
				if (this)
				{
					StartCoroutine(JobChangeMsgTask(res, take_off));
				}
			}, JobChangeMode.Mode.ReChange, jobWindowManager.jobNo);
		}
		//応答結果がいいえ
		else
		{
			ActiveOnOff(true);
		}
	}

	/// <summary>
	/// 二次職プレビューボタンクリック時の処理
	/// </summary>
	IEnumerator ClickSecoundJobPreviewButton()
	{
		ActiveOnOff(false);
		// Preview skips confirmation and goes straight to JobChangeMode in SecondPreview mode with
		// the current job number.
		var mode = JobChangeMode.Create();
		mode.Init((bool res, bool take_off) =>
		{
			if (this)
			{
				StartCoroutine(JobChangeMsgTask(res, take_off));
			}
		}, JobChangeMode.Mode.SecondPreview, jobWindowManager.jobNo);
		// The remaining work continues in the callback, so the coroutine ends here.
		yield break;
	}

	/// <summary>
	/// Finishes a JobChangeMode run. When res is true, it shows a message and then closes the menu;
	/// when res is false, it restores the menu. take_off signals that equipment was removed.
	/// </summary>
	IEnumerator JobChangeMsgTask(bool res, bool take_off)
	{
		if (res)
		{
			var window = PagedMessageWindow.Create(null, 0f);
			// The message is a format string from the dictionary, with the job name as its
			// argument.
			window.SetMessageInfo(string.Format(jobWindowManager.textDictionary[33], jobWindowManager.jobName));
			// Loops until the message window object is destroyed, when Unity's null check turns
			// false.
			while (window)
			{
				yield return null;
			}
			gameObject.SetActive(false);
			//装備を外している場合は通知
			if (take_off)
			{
				InformTextWindow.ShowText(StringTable.GetStringTable((StringTable.TableData)2191), false);
			}
		}
		else
		{
			ActiveOnOff(true);
		}
	}

	/// <summary>
	/// ウィンドウのアクティブのオンオフ
	/// </summary>
	/// <param name="isActive">true:オン false:オフ</param>
	void ActiveOnOff(bool isActive)
	{
		// Only direct children are toggled, leaving the panel object itself active so this
		// component's coroutines keep running.
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(isActive);
		}
		// The back key is enabled exactly when the children are shown.
		m_isBackKey = isActive;
	}

	/// <summary>
	/// フォーカスをセットする
	/// </summary>
	void SetFocus()
	{
		//フォーカス移動オブジェクトのリストを取得
		var focusList = GetFocusObjList();
		if (focusList != null)
		{
			//フォーカスをセット
			UIFocusableComponent.CreateAndSetFocus(focusList.ToArray(), UIFocusableComponent.OperationMode.ArrowKeyMode, gameObject);
		}
	}

	/// <summary>
	/// フォーカスをセットする対象を取得する
	/// </summary>
	/// <returns>対象オブジェクトのリスト</returns>
	List<GameObject> GetFocusObjList()
	{
		List<GameObject> rt = new List<GameObject>();
		//対象をリストに追加
		rt.Add(m_SkillResetButtonLabel.transform.parent.gameObject);
		rt.Add(m_StatusResetButtonLabel.transform.parent.gameObject);
		rt.Add(m_ReJobChangeResetButtonLabel.transform.parent.gameObject);
		rt.Add(m_CloseButton.transform.parent.gameObject);
		return rt;
	}
}
