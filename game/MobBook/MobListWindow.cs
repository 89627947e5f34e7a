/*
 * Lists the mobs of one field, race or element, one MobBar a mob, under a left title. Back runs the
 * action that the builder sets.
 */
using System;
using UnityEngine;

namespace MobBook
{
	public class MobListWindow : UiPanelControl
	{
		[SerializeField]
		private UILabel m_left_title_label;
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private GameObject m_back_button;

		private UIFocusableComponent m_focus;

		public static MobListWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/MobBook/MobListWindow", false ).GetComponent<MobListWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			m_back_button.AddComponent<ActionCommandComponent>();
			// The bar list's change event rebuilds the focus set, so the focus is not built only
			// once in Start.
			m_bar_list.list_chagne_event = UpdateFocusObjects;
		}

		void Start()
		{
			// Builds the first focus set once the window has started.
			UpdateFocusObjects();
		}

		public void SetLeftTitleText( string text ) { m_left_title_label.text = text; }

		/// <summary>
		/// Replaces the bar list's entries with the given rows.
		/// </summary>
		public void SetMobs( MobBar.BarMetaData[] mobs ) { m_bar_list.meta_datas = mobs; }

		public void SetBackButtonCommand( Action dst ) { m_back_button.GetComponent<ActionCommandComponent>().action = dst; }

		/// <summary>
		/// Destroys the window object; the mob list builders' back actions call this before they
		/// reopen a select window.
		/// </summary>
		public void Delete()
		{
			Destroy( this.gameObject );
		}

		private void UpdateFocusObjects()
		{
			// Passes the current focus, this window and the back button to the bar list and keeps
			// the focus that it returns.
			m_focus = m_bar_list.CreateFocus( m_focus, this.gameObject, m_back_button );
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key clicks the back button, which runs the builder's back action.
			OnChildClick( m_back_button );
		}
	}
}
