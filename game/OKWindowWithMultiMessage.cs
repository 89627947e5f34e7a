/*
 * Shows an OK dialog with several message lines. The full Create instantiates a given prefab under
 * a given parent, writes each message to the matching label, sets the title and button text and
 * stores the callback. The short Create wraps a single message in the GuildRoom prefab with the
 * localized OK text. Start links the OK button to this panel and sets focus. Clicking the button
 * or pressing back runs the callback, if any, and destroys the dialog.
 */
using System;
using UnityEngine;

public class OKWindowWithMultiMessage : UiPanelControl
{
	[SerializeField] UILabel m_title_label;
	[SerializeField] UILabel[] m_message_labels;
	[SerializeField] UILabel m_ok_button_label;

	UIFocusableComponent m_focus;
	Action m_call_back;

	public static OKWindowWithMultiMessage Create(Action dst, string resource_path, GameObject parent, string title_text, string[] message_texts, string ok_text)
	{
		// Awake has already run inside CreateUi, so the button text set below replaces its
		// default. Texts beyond the label count are ignored, and labels without a text keep their
		// prefab value.
		var window = CommonApiBase.CreateUi(parent, GameConstants.UI_ROOT_PATH, resource_path, true).GetComponent<OKWindowWithMultiMessage>();

		//メッセージを設定
		for(int i = message_texts.Length - 1; i >= 0; i--)
			window.SetMessageLabelText(i, message_texts[i]);

		//タイトル、ボタンラベルを設定
		window.title_label_text = title_text;
		window.ok_button_label_text = ok_text;

		window.call_back = dst;

		return window;
	}

	public static OKWindowWithMultiMessage Create(Action dst, string title_text, string message_text)
	{
		return Create(dst, "ui/GuildRoom/OKWindow2", GameObject.Find(GameConstants.UI_ROOT_PATH), title_text,
			new string[]{ message_text }, StringTable.GetStringTable(StringTable.TableData.OK));
	}

	/// <summary>
	/// タイトルを設定するプロパティ
	/// </summary>
	public string title_label_text
	{
		set{ m_title_label.text = value; }
	}

	/// <summary>
	/// ボタンのラベルを設定するプロパティ
	/// </summary>
	public string ok_button_label_text
	{
		set{ m_ok_button_label.text = value; }
	}

	public Action call_back
	{
		set{ m_call_back = value; }
	}

	protected override void Awake()
	{
		// After the base setup the button label defaults to the localized OK string, which Create
		// then overwrites.
		base.Awake();
		//ボタンラベルデフォルトは"OK"
		m_ok_button_label.text = StringTable.GetStringTable(StringTable.TableData.OK);
	}

	// Use this for initialization
	void Start ()
	{
		//ボタンにUiComponentControlコンポーネントをアタッチ
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;

		// Focus is built after the button has been linked to this panel through panelControll.
		UpdateFocusObjects();
	}

	/// <summary>
	/// メッセージテキストを設定
	/// </summary>
	/// <param name="index">m_message_labelsの添字</param>
	/// <param name="text">設定するテキスト</param>
	public void SetMessageLabelText(int index, string text)
	{
		// Indexes at or beyond the label count are dropped, e.g. three texts on two labels lose
		// the third.
		if(m_message_labels.Length <= index)
			return;

		m_message_labels[index].text = text;
	}

	public override void OnChildClick(GameObject component)
	{
		// Matched by object reference rather than by name, and handled exactly like the back key.
		if(component == m_ok_button_label.transform.parent.gameObject)
			OnBackKey();
	}

	public override void OnBackKey()
	{
		if(m_call_back != null)
			m_call_back();

		Destroy(gameObject);
	}

	/// <summary>
	/// フォーカスオブジェクトを更新する
	/// </summary>
	private void UpdateFocusObjects()
	{
		GameObject[] focus_objects = {
			m_ok_button_label.transform.parent.gameObject
		};
		if(m_focus != null)
			DestroyImmediate(m_focus.gameObject);	//フォーカスオブジェクトは1フレーム消えるのが遅いので、強制消去

		m_focus = UIFocusableComponent.CreateAndSetFocus(focus_objects, UIFocusableComponent.OperationMode.LEFT_RIGHT, gameObject);
	}
}
