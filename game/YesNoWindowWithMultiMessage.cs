/*
 * Builds a yes/no dialog from a prefab, fills its title, message lines and button captions, and
 * reports the player's choice through an optional bool callback before destroying itself. Create
 * instantiates the prefab under the parent and sets the texts. Start runs later: it attaches a
 * UiComponentControl to each button object so the buttons are linked to this panel, then builds
 * horizontal focus over them. The yes button reports true, while the no button and the back key
 * report false.
 */
using UnityEngine;
using System.Collections.Generic;

public class YesNoWindowWithMultiMessage : UiPanelControl
{
	[SerializeField]
	UILabel m_title_label;
	[SerializeField]
	UILabel[] m_message_labels;
	[SerializeField]
	UILabel m_yes_button_label;
	[SerializeField]
	UILabel m_no_button_label;

	UIFocusableComponent m_focus = null;

	public static YesNoWindowWithMultiMessage Create( System.Action<bool> dst
													, string resource_path
													, GameObject parent
													, string title_text
													, string[] message_texts
													, string yes_text
													, string no_text
													 )
	{
		YesNoWindowWithMultiMessage ml_component
			= CommonApiBase.CreateUi( parent
									, GameConstants.UI_ROOT_PATH
									, resource_path
									, false
									).GetComponent<YesNoWindowWithMultiMessage>();

		// Texts past the number of labels are dropped by SetMessageLabelText, and labels with no
		// matching text keep whatever the prefab holds.
		for (int i = message_texts.Length - 1; 0 <= i; --i)
		{
			ml_component.SetMessageLabelText(i, message_texts[i]);
		}
		ml_component.title_label_text = title_text;
		ml_component.yes_button_label_text = yes_text;
		ml_component.no_button_label_text = no_text;

		ml_component.call_back = dst;
		return ml_component;
	}

	public static YesNoWindowWithMultiMessage Create( System.Action< bool > dst
													, string title_text
													, string message_text
													, string yes_text
													, string no_text
													 )
	{
		// Wraps the single message in a one-element array, uses a fixed prefab path, and looks up
		// the parent by the UI root path.
		return Create( dst
					 , "ui/GuildRoom/YesNoWindow"
					 , GameObject.Find( GameConstants.UI_ROOT_PATH )
					 , title_text
					 , new string[] { message_text }
					 , yes_text
					 , no_text
					 );
	}

	public string title_label_text
	{
		set { m_title_label.text = value; }
	}

	public string yes_button_label_text
	{
		set { m_yes_button_label.text = value; }
	}

	public string no_button_label_text
	{
		set { m_no_button_label.text = value; }
	}

	System.Action< bool > m_call_back;
	public System.Action< bool > call_back
	{
		set { m_call_back = value; }
	}

	public UILabel[] Message
	{
		get {return m_message_labels;}
	}

	public UILabel YesButtonLabel
	{
		get{ return m_yes_button_label; }
	}
	public UILabel NoButtonLabel
	{
		get{ return m_no_button_label; }
	}

	void Start()
	{
		// Each button is the parent object of its label, and panelControll ties that button object
		// to this panel.
		m_yes_button_label.transform.parent.gameObject.AddComponent< UiComponentControl >().panelControll         = this;
		m_no_button_label.transform.parent.gameObject.AddComponent< UiComponentControl >().panelControll = this;

		UpdateFocusObjects();
	}

	public void SetMessageLabelText(int index, string text)
	{
		// An index at or past the label count is ignored rather than raising an error.
		if (m_message_labels.Length <= index) {return;}

		m_message_labels[index].text = text;
	}

	public void SetTextColor(int index, Color color)
	{
		if (m_message_labels.Length <= index) { return; }

		m_message_labels[index].color = color;
	}

	public void SetYesButtonEnabled(bool enabled)
	{
		// A disabled yes button is drawn at half alpha and its collider is turned off, so it
		// cannot be clicked.
		float alpha_value = enabled ? 1.0f : 0.5f;
		m_yes_button_label.alpha = alpha_value;
		m_yes_button_label.transform.parent.GetComponent<Collider>().enabled = enabled;
	}

	public override void OnChildClick( GameObject component )
	{
		// 子オブジェクト のUiButtonAction がクリックされた場合呼ばれます
		if (component == m_yes_button_label.transform.parent.gameObject ||
			component == m_no_button_label.transform.parent.gameObject)
		{
			if (m_call_back != null)
			{
				// The callback gets true only when the yes button was clicked, so a click on the
				// no button reports false.
				m_call_back(component == m_yes_button_label.transform.parent.gameObject);
			}
			// The window is destroyed even when no callback was set.
			Destroy(gameObject);
		}
	}

	public override void OnBackKey()
	{
		if (m_call_back != null)
		{
			m_call_back(false);
		}
		Destroy(gameObject);
	}

	void UpdateFocusObjects()
	{
		List<GameObject> focus_objects = new List<GameObject>
		{
			m_no_button_label.transform.parent.gameObject,
			m_yes_button_label.transform.parent.gameObject
		};

		// Any earlier focus object is removed at once, so only one focus component exists. The
		// list puts the no button first.
		if (m_focus != null)
		{
			DestroyImmediate(m_focus.gameObject);
		}
		m_focus = UIFocusableComponent.CreateAndSetFocus(
			focus_objects.ToArray(),
			UIFocusableComponent.OperationMode.HORIZONTAL,
			gameObject
		);
	}
}
