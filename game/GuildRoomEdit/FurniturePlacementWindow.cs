/*
 * The room-editing main window: the furniture button opens the furniture select window, the floor
 * button the floor placement window and the publish button the publish menu (also on the back
 * key), through the factory that SetWindowFactory hands on after Awake.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FurniturePlacementWindow : UiPanelControl
	{
		[SerializeField]
		private GameObject m_furniture_button;
		[SerializeField]
		private GameObject m_floor_button;
		[SerializeField]
		private GameObject m_publish_menu_button;

		private UIFocusableComponent m_focus;

		protected override void Awake()
		{
			base.Awake();
			m_furniture_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.FURNITURE_SELECT_WINDOW );
			m_floor_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.FLOOR_FURNITURE_PLACEMENT_WINDOW );
			m_publish_menu_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.PUBLISH_MENU_WINDOW );
		}

		void Start()
		{
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_furniture_button, m_floor_button, m_publish_menu_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
			m_furniture_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_floor_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_publish_menu_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			OnChildClick( m_publish_menu_button );
		}
	}
}
