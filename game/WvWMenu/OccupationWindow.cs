/*
 * The WvW occupation window: the field the player is in, with a button to its detail, and the
 * buttons to the status and simple command windows and to close. Each button runs the action
 * that UIClient sets; the back key acts as close.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class OccupationWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_field_name_label;
		[SerializeField]
		private GameObject m_field_button;
		[SerializeField]
		private GameObject m_force_status_button;
		[SerializeField]
		private GameObject m_simple_command_button;
		[SerializeField]
		private GameObject m_close_button;

		private UIFocusableComponent m_focus;

		public static OccupationWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvWMenu/OccupationWindow", false ).GetComponent<OccupationWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// Adding the components in Awake lets the setters below find them with GetComponent
			// once the window exists.
			m_field_button.AddComponent<ActionCommandComponent>();
			m_force_status_button.AddComponent<ActionCommandComponent>();
			m_simple_command_button.AddComponent<ActionCommandComponent>();
			m_close_button.AddComponent<ActionCommandComponent>();
		}

		void Start()
		{
			// Focus moves up and down in this order: field, force status, simple command, close.
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_field_button, m_force_status_button, m_simple_command_button, m_close_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		/// <summary>
		/// field_no only picks the label text; the field button runs dst as given, so dst must
		/// carry any field it needs.
		/// </summary>
		public void SetField( int field_no, Action dst )
		{
			// find gives null for an unknown field number; the label is then left empty.
			FieldElement field_element = GlobalResources.GLOBAL_RESOURCES.fieldData.find( field_no );
			m_field_name_label.text = field_element != null ? field_element.field_jname : string.Empty;
			m_field_button.GetComponent<ActionCommandComponent>().action = dst;
		}

		/// <summary>
		/// Each setter replaces the button's action; only the last one set is run.
		/// </summary>
		public void SetForceStatusButtonCommand( Action dst ) { m_force_status_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetSimpleCommandButtonCommand( Action dst ) { m_simple_command_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			// Children without a ButtonCommandComponent are ignored.
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key acts exactly like a click on close, running the action from
			// SetCloseButtonCommand.
			OnChildClick( m_close_button );
		}
	}
}
