/*
 * Places furniture on the floor; back returns to the placement window through the factory that
 * SetWindowFactory hands on after Awake.
 */
using UnityEngine;

namespace GuildRoomEdit
{
	public class FloorFurniturePlacementWindow : UiPanelControl
	{
		[SerializeField]
		private GameObject m_back_button;

		private UIFocusableComponent m_focus;

		protected override void Awake()
		{
			base.Awake();
			m_back_button.AddComponent<ChangeWindowComponent>().Set( this.gameObject, ( int )WindowFactory.WindowType.FURNITURE_PLACEMENT_WINDOW );
		}

		void Start()
		{
			m_focus = UIFocusableComponent.CreateAndSetFocus( new GameObject[] { m_back_button }, UIFocusableComponent.OperationMode.VERTICAL, this.gameObject );
		}

		public void SetWindowFactory( IWindowFactory factory )
		{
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
