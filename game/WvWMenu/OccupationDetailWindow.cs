/*
 * The detail of one WvW field: its name and a button that calls for rescue there through the
 * rescue command manager. Close runs the action that UIClient sets; the back key acts as close.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class OccupationDetailWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_field_name_label;
		[SerializeField]
		private GameObject m_rescue_button;
		[SerializeField]
		private GameObject m_close_button;

		private UIFocusableComponent m_focus;
		/// <summary>
		/// Must be given through SetRescueCommandManager before the rescue button is clicked; the
		/// rescue action uses it without a null check.
		/// </summary>
		private IRescueCommandManager m_rescue_command_manager;
		/// <summary>
		/// Set by SetFieldInfo; stays 0 until that is called.
		/// </summary>
		private int m_field_no;

		public static OccupationDetailWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvWMenu/OccupationDetailWindow", false ).GetComponent<OccupationDetailWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// The action reads m_rescue_command_manager and m_field_no when clicked, so setting
			// them after Awake still counts.
			m_rescue_button.AddComponent<ActionCommandComponent>().action = () =>
			{
				// Field first, then Remark: after SetFieldInfo(12), a click sets field_no to 12
				// and the rescue goes out for field 12.
				m_rescue_command_manager.field_no = m_field_no;
				m_rescue_command_manager.Remark();
			};
			m_close_button.AddComponent<ActionCommandComponent>();
		}

		void Start()
		{
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_rescue_button, m_close_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		public void SetRescueCommandManager( IRescueCommandManager manager )
		{
			m_rescue_command_manager = manager;
		}

		public void SetFieldInfo( int field_no )
		{
			m_field_no = field_no;
			// An unknown field_no leaves the label empty, yet m_field_no keeps the number and
			// rescue still sends it.
			FieldElement field_element = GlobalResources.GLOBAL_RESOURCES.fieldData.find( field_no );
			m_field_name_label.text = field_element != null ? field_element.field_jname : string.Empty;
		}

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key runs the close action, as a click on close would.
			OnChildClick( m_close_button );
		}
	}
}
