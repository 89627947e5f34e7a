/*
 * Shows a modal text-input window for an application message and reports the outcome through
 * inputResult. Create instantiates the prefab and fills the labels, while Awake seeds the input
 * with a default string and registers the input and both buttons for focus. Clicks are routed
 * through OnChildClick by object name. OK, Cancel and the back key each invoke the callback once
 * and then destroy the window.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class FriendInputExec : UiPanelControl
{
	[SerializeField] UILabel m_TitleLabel;
	[SerializeField] UILabel m_DispLabel;
	[SerializeField] UILabel m_Label;
	[SerializeField] UILabel m_Message;
	[SerializeField] UILabel m_OkButtonLable;
	[SerializeField] UILabel m_CancelButtonLabel;
	[SerializeField] InputCheck m_Input;

	string defText;
	/// <summary>
	/// Receives true and the filtered text on OK, or false and an empty string on Cancel or the
	/// back key; it may be null.
	/// </summary>
	public System.Action< bool , string > inputResult;

	private UIFocusableComponent m_FocusCom;

	public static FriendInputExec Create(System.Action< bool , string > result , string title , string dispText1 , string dispText2 , string buttonText)
	{

		GameObject newUi = CommonApiBase.CreateUi("UI Root (2D)", "ui/FriendWindow/FriendInputWindow");
		FriendInputExec windowCtrl = newUi.GetComponent<FriendInputExec>();
		windowCtrl.inputResult = result;
		windowCtrl.SetWindow(title,dispText1,dispText2,buttonText);

		return windowCtrl;
	}

	protected override void Awake()
	{
		base.Awake();

		m_CancelButtonLabel.text = StringTable.GetStringTable (StringTable.TableData.NUMBER_CAMPAIGN_CANCEL);
		m_Input.label.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_OTHER_GYOKAZATSU);
		m_Input.text = StringTable.GetStringTable(StringTable.TableData.FRIEND_OTHER_GYOKAZATSU);
		// The default text is remembered so OK can tell whether the user typed anything.
		defText = m_Input.text;
		m_Input.m_placeholderText = StringTable.GetStringTable ( StringTable.TableData.FRIEND_COMMENT_INPUT );

		// フォーカス初期処理
		// フォーカスコンポーネント生成とフォーカス対象の登録
		SetFocus();
	}

	public override void OnChildClick(GameObject component)
	{
		StartCoroutine (OnClickTask (component));
	}

	private IEnumerator OnClickTask(GameObject component)
	{
		switch (component.name) {
		case "CancelButton":
			if(inputResult!=null){
				inputResult (false, string.Empty);
			}
			DestroyImmediate(gameObject, true );
			break;
		case "OkButton":
			// If the user left the default text in place, an empty message is sent instead of the
			// default string.
			if (m_Input.text == defText) {
				m_Input.text = string.Empty;
			}
			// 個人チャット禁止ワード
			if (inputResult != null) {
				// The text goes through the word filter before it reaches the callback; the filter
				// is skipped when no callback is set.
				string str = GlobalResources.GLOBAL_RESOURCES.wordNGChatData.changeString (m_Input.text);
				inputResult (true, str);
			}
			DestroyImmediate(gameObject, true );
			break;
		default:
			break;
		}
		yield break;
	}

	public void SetWindow(string title , string dispText1 , string dispText2 , string buttonText){

		m_TitleLabel.text = title;
		m_DispLabel.text = dispText1;
		m_Label.text = dispText2;
		m_OkButtonLable.text = buttonText;
	}


	/// <summary>
	/// バックキーでウィンドウを閉じる
	/// </summary>
	public override void OnBackKey()
	{
		if(inputResult!=null){
			inputResult (false, string.Empty);
		}
		DestroyImmediate(gameObject, true );
	}

	/// <summary>
	/// フォーカスコンポーネント生成
	/// 生成したフォーカスコンポーネントにWindowTouchControllerのComponentを持つGameObjectをフォーカス対象としてセットしてくる
	/// 生成したフォーカスコンポーネントにはCreateAndSetFocus()で処理を行う
	/// ※ 親のGameObjectはこのスクリプトがアタッチされているGameObjectになるので気をつける。
	/// </summary>
	private void SetFocus(){
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus(GetFocusObjList().ToArray(), UIFocusableComponent.OperationMode.PAREN_CLOSE, this.gameObject);
	}

	/// <summary>
	/// フォーカス対象のリストを作成
	/// </summary>
	public List<GameObject> GetFocusObjList()
	{
		// Objects are added in this order: the input field, then the parent objects of the OK and
		// Cancel labels.
		List<GameObject> ret = new List<GameObject>();
		ret.Add(m_Input.gameObject);
		ret.Add(m_OkButtonLable.transform.parent.gameObject);
		ret.Add(m_CancelButtonLabel.transform.parent.gameObject);
		return ret;
	}

}
