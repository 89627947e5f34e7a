/*
 * The WvW recent log: one RacentLogBar a log entry. Close runs the action that UIClient sets; the
 * back key acts as close.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class RacentLogWindow : UiPanelControl
	{
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private GameObject m_close_button;

		private UIFocusableComponent m_focus;

		public static RacentLogWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvWMenu/RacentLogWindow", false ).GetComponent<RacentLogWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			m_close_button.AddComponent<ActionCommandComponent>();
			// Each change of the bar list rebuilds focus, so new bars become selectable.
			m_bar_list.list_chagne_event = UpdateFocusObjects;
		}

		void Start()
		{
			// Builds focus once at start, even while the list may still be empty.
			UpdateFocusObjects();
		}

		/// <summary>
		/// Replaces the rows shown; an empty array, which is what RacentLogListAcquisition gives,
		/// shows no rows.
		/// </summary>
		public void SetLogs( RacentLogBar.BarMetaData[] logs ) { m_bar_list.meta_datas = logs; }

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		private void UpdateFocusObjects()
		{
			// Hands CreateFocus the current focus and the close button, and keeps what it returns
			// as the new focus.
			m_focus = m_bar_list.CreateFocus( m_focus, this.gameObject, m_close_button );
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key runs the close action.
			OnChildClick( m_close_button );
		}
	}
}
