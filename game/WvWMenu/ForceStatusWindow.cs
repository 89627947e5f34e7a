/*
 * The WvW status window: today's and the total points of the red, blue and green forces, and the
 * buttons to the occupation, simple command and recent log windows and to close. Each button runs
 * the action that UIClient sets; the back key acts as close.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class ForceStatusWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_daily_red_point_label;
		[SerializeField]
		private UILabel m_daily_blue_point_label;
		[SerializeField]
		private UILabel m_daily_green_point_label;
		[SerializeField]
		private UILabel m_total_red_point_label;
		[SerializeField]
		private UILabel m_total_blue_point_label;
		[SerializeField]
		private UILabel m_total_green_point_label;
		[SerializeField]
		private GameObject m_occupation_button;
		[SerializeField]
		private GameObject m_simple_command_button;
		[SerializeField]
		private GameObject m_recent_log_button;
		[SerializeField]
		private GameObject m_close_button;

		/// <summary>
		/// Holds the focus group built in Start; no other member here reads it.
		/// </summary>
		private UIFocusableComponent m_focus;

		public static ForceStatusWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvWMenu/ForceStatusWindow", false ).GetComponent<ForceStatusWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// Awake gives each button an ActionCommandComponent, so the Set...ButtonCommand
			// setters, which look it up with GetComponent, can store their actions once the window
			// exists.
			m_occupation_button.AddComponent<ActionCommandComponent>();
			m_simple_command_button.AddComponent<ActionCommandComponent>();
			m_recent_log_button.AddComponent<ActionCommandComponent>();
			m_close_button.AddComponent<ActionCommandComponent>();
		}

		void Start()
		{
			// Runs in Start, after Awake has added the command components; the array order is the
			// up-down focus order: occupation, simple command, recent log, close.
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_occupation_button, m_simple_command_button, m_recent_log_button, m_close_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		/// <summary>
		/// Reads all six values from force_info at call time, so it must be called again after the
		/// acquisition updates to show new points.
		/// </summary>
		public void SetForcePoint( IForceInfoAcquisition force_info )
		{
			// Plain int ToString, so 1500 shows as "1500", without group separators.
			m_daily_red_point_label.text = force_info.daily_red_point.ToString();
			m_daily_blue_point_label.text = force_info.daily_blue_point.ToString();
			m_daily_green_point_label.text = force_info.daily_green_point.ToString();
			m_total_red_point_label.text = force_info.total_red_point.ToString();
			m_total_blue_point_label.text = force_info.total_blue_point.ToString();
			m_total_green_point_label.text = force_info.total_green_point.ToString();
		}

		/// <summary>
		/// Each setter replaces the action of one button; calling it twice keeps only the last
		/// action.
		/// </summary>
		public void SetOccupationButtonCommand( Action dst ) { m_occupation_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetSimpleCommandButtonCommand( Action dst ) { m_simple_command_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetRecentLogButtonCommand( Action dst ) { m_recent_log_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		public override void OnChildClick( GameObject component )
		{
			// A child without a ButtonCommandComponent is ignored, so clicking it does nothing.
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// Sends the back key down the same path as a click on close, so it runs whatever
			// SetCloseButtonCommand installed.
			OnChildClick( m_close_button );
		}
	}
}
