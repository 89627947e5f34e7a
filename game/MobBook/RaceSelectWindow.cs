/*
 * Lists the races of the encyclopedia, one RaceBar each. Picking a bar runs the bar command with
 * its BarMetaData; back runs the back command. Hide keeps the window for a later return.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class RaceSelectWindow : UiPanelControl
	{
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private GameObject m_back_button;

		private UIFocusableComponent m_focus;

		public static RaceSelectWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/RaceSelectWindow", false ).GetComponent<RaceSelectWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			m_back_button.AddComponent<ActionCommandComponent>();
			m_bar_list.list_chagne_event = UpdateFocusObjects;
		}

		void Start()
		{
			UpdateFocusObjects();
		}

		public void SetRaceBarCommand( Action<RaceBar.BarMetaData> dst )
		{
			m_bar_list.SetBarClickAction( bar => dst( ( RaceBar.BarMetaData )bar.MetaData ) );
		}

		public void SetBackButtonCommand( Action dst ) { m_back_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetRaces( RaceBar.BarMetaData[] races ) { m_bar_list.meta_datas = races; }

		public void Hide()
		{
			this.gameObject.SetActive( false );
		}

		private void UpdateFocusObjects()
		{
			m_focus = m_bar_list.CreateFocus( m_focus, this.gameObject, m_back_button );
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
