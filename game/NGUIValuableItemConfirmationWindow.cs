/*
 * Unity view over a ValuableItemConfirmationWindow model. Each text setter stores the value in the
 * model first, then copies the model's value into the matching UILabel, so the model and the
 * labels stay in step. Clicking OK or Cancel, or pressing the back key, reports the result through
 * the stored callback, if one is set, and then destroys the window's GameObject. Start links both
 * button objects to this panel and sets up focus over the drag area and the two buttons.
 */
using System;
using UnityEngine;

public class NGUIValuableItemConfirmationWindow : UiPanelControl, IValuableItemConfirmationWindow
{
	public string title_text { set { m_window.title_text = value; m_title_label.text = m_window.title_text; } }
	public string header_text { set { m_window.header_text = value; m_header_label.text = m_window.header_text; } }
	public string white_message_text { set { m_window.white_message_text = value; m_white_message_label.text = m_window.white_message_text; } }
	public string red_message_text { set { m_window.red_message_text = value; m_red_message_label.text = m_window.red_message_text; } }
	public string cancel_button_text { set { m_window.cancel_button_text = value; m_cancel_button_label.text = m_window.cancel_button_text; } }
	public string ok_button_text { set { m_window.ok_button_text = value; m_ok_button_label.text = m_window.ok_button_text; } }
	/// <summary>
	/// Only stored here; it is read when a button or the back key closes the window.
	/// </summary>
	public Action<ValuableItemConfirmationResult> call_back { set { m_window.call_back = value; } }

	public void SetItemNameText( FullItemInfo[] items )
	{
		m_window.SetItemNameText( items );
		m_item_name_label.text = m_window.item_name_text;
	}

	public override void OnChildClick( GameObject component )
	{
		// Clicks on any other child are ignored and leave the window open.
		if( component.name == "OKButton" || component.name == "CancelButton" )
		{
			if( m_window.call_back != null )
			{
				m_window.call_back( component.name == "OKButton" ? ValuableItemConfirmationResult.kConfirmationOK : ValuableItemConfirmationResult.kConfirmationCancel );
			}
			Destroy( this.gameObject );
		}
	}

	public override void OnBackKey()
	{
		if( m_window.call_back != null )
		{
			// The back key counts as Cancel.
			m_window.call_back( ValuableItemConfirmationResult.kConfirmationCancel );
		}
		Destroy( this.gameObject );
	}

	[SerializeField] private UILabel m_title_label;
	[SerializeField] private UILabel m_header_label;
	[SerializeField] private UILabel m_item_name_label;
	[SerializeField] private UILabel m_white_message_label;
	[SerializeField] private UILabel m_red_message_label;
	[SerializeField] private UILabel m_cancel_button_label;
	[SerializeField] private UILabel m_ok_button_label;
	[SerializeField] private GameObject m_drag_collision;

	private ValuableItemConfirmationWindow m_window = new ValuableItemConfirmationWindow();

	void Start()
	{
		// Each button is the parent of its label; adding UiComponentControl there with this panel
		// links that button's clicks to this window.
		m_cancel_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		
		GameObject[] objs = new GameObject[] { this.m_drag_collision, this.m_cancel_button_label.transform.parent.gameObject, this.m_ok_button_label.transform.parent.gameObject };
		UIFocusableComponent.CreateAndSetFocus( objs, UIFocusableComponent.OperationMode.kCoordinate, this.gameObject );
	}
}
