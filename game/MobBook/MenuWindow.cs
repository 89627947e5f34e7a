/*
 * The encyclopedia's top menu: field, race and element buttons and a close button. Each button
 * runs the action that the builder sets; the back key acts as the close button.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class MenuWindow : UiPanelControl
	{
		[SerializeField]
		private GameObject m_field_button;
		[SerializeField]
		private GameObject m_race_button;
		[SerializeField]
		private GameObject m_element_button;
		[SerializeField]
		private GameObject m_close_button;

		/// <summary>
		/// Focus set that Start builds over the four buttons.
		/// </summary>
		private UIFocusableComponent m_focus;

		public static MenuWindow Create()
		{
			// Loads the ui/MobBook/MenuWindow prefab under GameConstants.UI_ROOT_PATH and returns
			// the MenuWindow on it.
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/MenuWindow", false ).GetComponent<MenuWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// The command components are added in Awake so they already exist when the builder's
			// setters run; each setter fetches its component with GetComponent and writes its
			// action.
			m_field_button.AddComponent<ActionCommandComponent>();
			m_race_button.AddComponent<ActionCommandComponent>();
			m_element_button.AddComponent<ActionCommandComponent>();
			m_close_button.AddComponent<ActionCommandComponent>();
		}

		void Start()
		{
			// Focus moves vertically in the order field, race, element, close.
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_field_button, m_race_button, m_element_button, m_close_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		public void SetFieldButtonCommand( Action dst ) { m_field_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetRaceButtonCommand( Action dst ) { m_race_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetElementButtonCommand( Action dst ) { m_element_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		/// <summary>
		/// Destroys the whole window object, so the menu is not kept the way the select windows are
		/// kept by Hide.
		/// </summary>
		public void Delete()
		{
			Destroy( this.gameObject );
		}

		public override void OnChildClick( GameObject component )
		{
			// Runs the clicked object's ButtonCommandComponent if it has one; a click on an object
			// without one does nothing.
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key goes through the same click path as the close button, so it runs the
			// close action that was set.
			OnChildClick( m_close_button );
		}
	}
}
