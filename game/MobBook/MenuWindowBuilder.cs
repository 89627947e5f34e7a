/*
 * Builds the encyclopedia's top menu window: CreateWindow runs first, then each Set call wires one
 * button. The field, race and element buttons delete the menu and ask the factory for the matching
 * select window. Close deletes the menu and calls the factory's finished callback.
 */
using UnityEngine;

namespace MobBook
{
	public class MenuWindowBuilder : IMenuWindowBuilder
	{
		MenuWindow m_window;
		UIFactory m_factory;

		public MenuWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = MenuWindow.Create();
		}

		public void SetFieldButtonCommand()
		{
			m_window.SetFieldButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateFieldSelectWindow();
			});
		}

		public void SetRaceButtonCommand()
		{
			m_window.SetRaceButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateRaceSelectWindow();
			});
		}

		public void SetElementButtonCommand()
		{
			m_window.SetElementButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateElementSelectWindow();
			});
		}

		public void SetCloseButtonCommand()
		{
			m_window.SetCloseButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.finished();
			});
		}

		public MenuWindow GetWindow()
		{
			return m_window;
		}

	}
}
