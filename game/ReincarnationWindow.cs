/*
 * Confirmation window for reincarnation. On Awake it fills its labels, hides the help button when
 * no enabled help book exists, and registers OK and Close for focus. OK runs a check that either
 * hands off to the manager's exec window or shows a modal notice and then returns here. Close and
 * the back key close through the manager, so Manager must be assigned before any input.
 */
using UnityEngine;
using System.Collections;

public class ReincarnationWindow : UiPanelControl {

	[SerializeField] private UILabel m_titleLabel;
	[SerializeField] private UILabel m_descLabel;
	[SerializeField] private UILabel m_OKButtonLabel;
	[SerializeField] private UILabel m_CloseButtonLabel;
	[SerializeField] private GameObject m_helpBookButton;
	[SerializeField] private UIDraggablePanel m_descDragPanel;

	private ReincarnationManager m_manager;
  private HelpBookElement m_helpBookElement = null;

	public ReincarnationManager Manager { set { m_manager = value; } }

	protected override void Awake() {
		base.Awake();
		SetText();
    SetHelpBookElement();
		SetFocus();
	}

	private void SetText() {
		m_titleLabel.text = StringTable.GetStringTable(StringTable.TableData.reincarnationTransmit);
		m_OKButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.ok);
		m_CloseButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.cancel);

		SetReincarnationDescText();
	}
	
	/// <summary>
	/// 転生テキストをセットする
	/// </summary>
	private void SetReincarnationDescText() {
		// The description is the help-book text and the quest-reset note on separate lines,
		// followed by two newlines.
		m_descLabel.text = 
			 string.Format("{0}\n{1}\n\n", StringTable.GetStringTable(StringTable.TableData.reincarnationHelpBooksmall)
																	, StringTable.GetStringTable(StringTable.TableData.reincarnationResetQuest));
	}

	/// <summary>
	/// 退化テキストをセットする
	/// </summary>
	private void SetRegressionDescText() {
		m_descLabel.text = string.Empty;
	}

  //ヘルプ表示用のデータをセットする
  private void SetHelpBookElement() {
    System.Nullable<ContentInviteElement> body = 
      GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.help);
    // The help book is looked up only when an invite entry for the help window exists and is
    // enabled. Otherwise m_helpBookElement stays null.
    if(body != null) {
      if(body.Value.isEnable) {
        m_helpBookElement =
          GlobalResources.GLOBAL_RESOURCES.helpBookData.find(body.Value.help_book_id);
      }
    }

    //ヘルプが無い場合はヘルプボタンは消す
    if(m_helpBookElement == null) {
      m_helpBookButton.SetActive(false);
    }
  }

	/// <summary>
	/// 開く
	/// </summary>
	void OnEnable() {
		// This runs every time the window becomes active, including after returning from help or
		// the notice, so the description reopens scrolled to the top. The clip offset goes to zero
		// while its size (z, w) is kept, and the spring is disabled so it doesn't animate back.
		m_descDragPanel.verticalScrollBar.scrollValue = 0f;
		if (m_descDragPanel.panel != null) {
			var clipRange = m_descDragPanel.panel.clipRange;
			m_descDragPanel.panel.clipRange = new Vector4(0f, 0f, clipRange.z, clipRange.w);
			m_descDragPanel.transform.localPosition = Vector3.zero;
			m_descDragPanel.DisableSpring();
		}
	}

	private IEnumerator ChangeWindow() {
		// The lookup is keyed by the player's current reincarnation count. A null result means
		// nothing is defined for that count, so the window hides and shows a modal notice instead.
		ReincarnationTriggerElement reEle = GlobalResources.GLOBAL_RESOURCES.reincarnationTriggerData.find(PlayerController.inst.playerStatus.reincarnationCount);
		if (reEle == null) {
			gameObject.SetActive(false);
			OKWindow okw = OKWindow.Create();
			okw.SetModal();
			okw.SetText(StringTable.GetStringTable(StringTable.TableData.reincarnationTransmit)
				, StringTable.GetStringTable(StringTable.TableData.reincarnationNoExecTitle));
			okw.SetButtonText(StringTable.GetStringTable(StringTable.TableData.close));
			// The notice is polled each frame until it deactivates itself, then destroyed here
			// before this window reappears.
			while (okw.gameObject.activeSelf) {
				yield return null;
			}
			Destroy(okw.gameObject);

			gameObject.SetActive(true);
			yield break;
		}
		m_manager.ChangeReincarnationExecWindow();
	}

	public override void OnChildClick(GameObject component) {
		switch (component.name) {
			case "OKButton": {
					// This is started on the manager because ChangeWindow deactivates this
					// GameObject, and Unity stops coroutines owned by a deactivated object.
					m_manager.StartCoroutine(ChangeWindow());
			}
			break;

			case "CloseButton": {
				m_manager.Close();
			}
			break;

			//転生ヘルプ本
			case "HelpBookButton": {
				OnClickHelpBook();
			}
			break;
		}
	}

	public override void OnBackKey() {
    m_manager.Close();
	}

  //ヘルプ生成処理
  private void OnClickHelpBook() {
    if(m_helpBookElement == null) {
      return;
    }

    // The window hides while help is shown, and the callback reactivates it whatever result is
    // passed.
    this.gameObject.SetActive(false);
    HelpContentExec.Create((bool res)=>{
      this.gameObject.SetActive(true);
    }, m_helpBookElement);
  }

	private void SetFocus() {
		var focusObjs = new System.Collections.Generic.List<GameObject>();
		focusObjs.Add(m_OKButtonLabel.transform.parent.gameObject);
		focusObjs.Add(m_CloseButtonLabel.transform.parent.gameObject);
		UIFocusableComponent.CreateAndSetFocus(focusObjs.ToArray(), UIFocusableComponent.OperationMode.LIST, gameObject);
	}

}
