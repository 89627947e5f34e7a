/*
 * The WvW simple command window: the commands of one command list, one SimpleCommandBar each; the
 * tab button goes on to the next list and shows its name. Picking a command asks with the list's
 * dialog message and, on yes, has the simple command manager remark it in the list's chat. The
 * other buttons run the actions that UIClient sets; the back key acts as close.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class SimpleCommandWindow : UiPanelControl
	{
		[SerializeField]
		private BarListManager m_bar_list;
		[SerializeField]
		private UILabel m_tab_button_label;
		[SerializeField]
		private GameObject m_force_status_button;
		[SerializeField]
		private GameObject m_occupation_button;
		[SerializeField]
		private GameObject m_close_button;

		/// <summary>
		/// Rebuilt by UpdateFocusObjects; the previous focus is passed back into CreateFocus each
		/// time.
		/// </summary>
		private UIFocusableComponent m_focus;
		/// <summary>
		/// Starts as an empty array rather than null, so ShowList and the tab action return early
		/// until SetCommands supplies lists.
		/// </summary>
		private ISimpleCommandListAcquisition[] m_command_lists = new ISimpleCommandListAcquisition[0];
		private ISimpleCommandManager m_simple_command_manager;
		/// <summary>
		/// Position in m_command_lists of the list on screen; ClickCommand reads it to find the
		/// picked command's list.
		/// </summary>
		private int m_list_index;

		public static SimpleCommandWindow Create()
		{
			return CommonApiBase.CreateUi( GameConstants.UI_ROOT_PATH, "ui/WvWMenu/SimpleCommandWindow", false ).GetComponent<SimpleCommandWindow>();
		}

		protected override void Awake()
		{
			base.Awake();
			// The clickable tab is the label's parent. Each click steps to the next list and
			// wraps: with 3 lists, index 2 goes to (2 + 1) % 3 = 0. Math.Max keeps the divisor at
			// least 1, so an empty array gives 0 % 1 = 0 instead of dividing by zero.
			m_tab_button_label.transform.parent.gameObject.AddComponent<ActionCommandComponent>().action = () =>
			{
				ShowList( ( m_list_index + 1 ) % Math.Max( 1, m_command_lists.Length ) );
			};
			// These three start with no action; the Set...ButtonCommand methods fill it in later.
			m_force_status_button.AddComponent<ActionCommandComponent>();
			m_occupation_button.AddComponent<ActionCommandComponent>();
			m_close_button.AddComponent<ActionCommandComponent>();
			// Focus is rebuilt whenever the bar list reports a change, so the focus order follows
			// the rows on screen.
			m_bar_list.list_chagne_event = UpdateFocusObjects;
			m_bar_list.SetBarClickAction( ClickCommand );
		}

		void Start()
		{
			UpdateFocusObjects();
		}

		/// <summary>
		/// Must run before any row is clicked: ClickCommand reads the manager and lists stored
		/// here. Opens on the first list.
		/// </summary>
		public void SetCommands( ISimpleCommandListAcquisition[] command_lists, ISimpleCommandManager manager )
		{
			m_command_lists = command_lists;
			m_simple_command_manager = manager;
			ShowList( 0 );
		}

		private void ShowList( int index )
		{
			if( m_command_lists.Length == 0 )
			{
				return;
			}
			m_list_index = index;
			m_tab_button_label.text = m_command_lists[ index ].name;
			// The list's commands become the rows' metadata, which ClickCommand later matches back
			// to a command index.
			m_bar_list.meta_datas = m_command_lists[ index ].commands;
		}

		private void ClickCommand( BarBase bar )
		{
			ISimpleCommandListAcquisition list = m_command_lists[ m_list_index ];
			// The picked bar's metadata is searched for in the current list's commands; its
			// position is the index the manager is given.
			int command_index = Array.IndexOf( list.commands, bar.MetaData );
			// list and command_index are captured now, so a yes applies to the list that was shown
			// at click time even if the tab moves while the dialog is open.
			YesNoWindowWithMultiMessage.Create( result =>
			{
				if( result )
				{
					// Index and chat type are both set before Remark, which reads them from the
					// manager.
					m_simple_command_manager.command_index = command_index;
					m_simple_command_manager.chat_type = list.chat_type;
					m_simple_command_manager.Remark();
				}
			}, list.name, list.dialog_message, StringTable.GetStringTable( ( int )StringTable.TableData.kWord_Yes ), StringTable.GetStringTable( ( int )StringTable.TableData.kWord_No ) );
		}

		public void SetForceStatusButtonCommand( Action dst ) { m_force_status_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetOccupationButtonCommand( Action dst ) { m_occupation_button.GetComponent<ActionCommandComponent>().action = dst; }

		public void SetCloseButtonCommand( Action dst ) { m_close_button.GetComponent<ActionCommandComponent>().action = dst; }

		private void UpdateFocusObjects()
		{
			m_focus = m_bar_list.CreateFocus( m_focus, this.gameObject, m_tab_button_label.transform.parent.gameObject, m_force_status_button, m_occupation_button, m_close_button );
		}

		public override void OnChildClick( GameObject component )
		{
			ButtonCommandComponent command = component.GetComponent<ButtonCommandComponent>();
			// Children without a ButtonCommandComponent are ignored.
			if( command != null ){ command.Execute(); }
		}

		public override void OnBackKey()
		{
			// The back key behaves exactly like the close button, so it runs whatever
			// SetCloseButtonCommand gave.
			OnChildClick( m_close_button );
		}
	}
}
