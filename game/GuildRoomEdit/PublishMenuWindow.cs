/*
 * The publish menu of room editing: publish goes on to the publish confirmation, back returns to
 * the placement window. Each button switches windows through the factory that SetWindowFactory
 * hands on after Awake.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class PublishMenuWindow : UiPanelControl
	{
		[SerializeField]
		private GameObject m_publish_button;
		[SerializeField]
		private GameObject m_back_button;

		private UIFocusableComponent m_focus;

		protected override void Awake()
		{
			base.Awake();
			m_publish_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.CONFIRM_PUBLISH_WINDOW );
			m_back_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.FURNITURE_PLACEMENT_WINDOW );
		}

		void Start()
		{
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_publish_button, m_back_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
			m_publish_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
			m_back_button.GetComponent<ChangeWindowComponent>().window_factory = factory;
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			OnChildClick( m_back_button );
		}
	}
}
