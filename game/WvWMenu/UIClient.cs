/*
 * Runs the WvW menu: Start makes the operations through OperationFactory, reads the forces' points
 * and the field the player is in, and opens the status window. Each window's buttons lead to the
 * other windows, which replace it; closing any of them ends the menu and runs the action given to
 * Start.
 */
using System;
using UnityEngine;

namespace WvWMenu
{
	public class UIClient
	{
		private IForceInfoAcquisition m_force_info_acquisition;
		private IRacentLogListAcquisition m_racent_log_list_acquisition;
		private ISimpleCommandListAcquisition[] m_simple_command_list_acquisitions;
		private IFieldInfoAcquisition m_field_info_acquisition;
		private ISimpleCommandManager m_simple_command_manager;
		private IRescueCommandManager m_rescue_command_manager;
		private Action m_finished;
		/// <summary>
		/// The one open window; ChangeWindow destroys the previous one before holding the next.
		/// </summary>
		private UiPanelControl m_window;

		/// <summary>
		/// Must run before any Create...Window method, since each reads the acquisitions and
		/// managers made here.
		/// </summary>
		public void Start( Action finished )
		{
			m_finished = finished;

			IOperationFactory factory = new OperationFactory();
			m_force_info_acquisition = factory.CreateForceInfoAcquisition();
			m_racent_log_list_acquisition = factory.CreateRacentLogListAcquisition();
			m_simple_command_list_acquisitions = factory.CreateSimpleCommandListAcquisitions();
			m_field_info_acquisition = factory.CreateFieldInfoAcquisition();
			m_simple_command_manager = factory.CreateSimpleCommandManager();
			m_rescue_command_manager = factory.CreateRescueCommandManager();

			// Each command list is initialised once here, before any SimpleCommandWindow can show
			// it.
			foreach( ISimpleCommandListAcquisition acquisition in m_simple_command_list_acquisitions )
			{
				acquisition.Initialize();
			}
			// Field info is fetched with an empty callback; CreateOccupationWindow reads
			// login_field_no from it later. The status window opens only once the force info
			// update calls back.
			m_field_info_acquisition.UpdateStart( () => { } );
			m_force_info_acquisition.UpdateStart( CreateForceStatusWindow );
		}

		public void CreateForceStatusWindow()
		{
			ForceStatusWindow window = ForceStatusWindow.Create();
			// The old window is destroyed before the new one is filled in.
			ChangeWindow( window );
			window.SetForcePoint( m_force_info_acquisition );
			window.SetOccupationButtonCommand( CreateOccupationWindow );
			window.SetSimpleCommandButtonCommand( CreateSimpleCommandWindow );
			window.SetRecentLogButtonCommand( CreateRacentLogWindow );
			window.SetCloseButtonCommand( Close );
		}

		public void CreateOccupationWindow()
		{
			OccupationWindow window = OccupationWindow.Create();
			ChangeWindow( window );
			// Copied into a local so the detail window opens for the field shown now.
			int field_no = m_field_info_acquisition.login_field_no;
			window.SetField( field_no, () => CreateOccupationDetailWindow( field_no ) );
			// Going back to the status window refreshes force info first and opens the window only
			// in its callback.
			window.SetForceStatusButtonCommand( () => m_force_info_acquisition.UpdateStart( CreateForceStatusWindow ) );
			window.SetSimpleCommandButtonCommand( CreateSimpleCommandWindow );
			window.SetCloseButtonCommand( Close );
		}

		public void CreateOccupationDetailWindow( int field_no )
		{
			OccupationDetailWindow window = OccupationDetailWindow.Create();
			ChangeWindow( window );
			window.SetRescueCommandManager( m_rescue_command_manager );
			window.SetFieldInfo( field_no );
			// Closing the detail view returns to the occupation window instead of ending the menu.
			window.SetCloseButtonCommand( CreateOccupationWindow );
		}

		public void CreateSimpleCommandWindow()
		{
			SimpleCommandWindow window = SimpleCommandWindow.Create();
			ChangeWindow( window );
			window.SetCommands( m_simple_command_list_acquisitions, m_simple_command_manager );
			window.SetForceStatusButtonCommand( () => m_force_info_acquisition.UpdateStart( CreateForceStatusWindow ) );
			window.SetOccupationButtonCommand( CreateOccupationWindow );
			window.SetCloseButtonCommand( Close );
		}

		public void CreateRacentLogWindow()
		{
			// The log window is made only after the log update calls back; the current window
			// stays open until then.
			m_racent_log_list_acquisition.UpdateStart( () =>
			{
				RacentLogWindow window = RacentLogWindow.Create();
				ChangeWindow( window );
				window.SetLogs( m_racent_log_list_acquisition.logs );
				// Back from the logs reopens the status window without refreshing force info.
				window.SetCloseButtonCommand( CreateForceStatusWindow );
			});
		}

		private void ChangeWindow( UiPanelControl window )
		{
			if( m_window != null )
			{
				// With null, as from Close, the current window is destroyed and none is left.
				UnityEngine.Object.Destroy( m_window.gameObject );
			}
			m_window = window;
		}

		private void Close()
		{
			ChangeWindow( null );
			if( m_finished != null )
			{
				m_finished();
			}
		}
	}
}
