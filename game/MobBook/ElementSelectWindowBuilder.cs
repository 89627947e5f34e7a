/*
 * Builds the element select window for UIFactory; CreateWindow must run before the other steps.
 * Picking an element bar hides this window and opens the mob list for that element. Back hides it
 * and returns to the menu. This window is hidden, not deleted, unlike the list windows.
 */
using UnityEngine;

namespace MobBook
{
	public class ElementSelectWindowBuilder : IElementSelectWindowBuilder
	{
		ElementSelectWindow m_window;
		UIFactory m_factory;

		public ElementSelectWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = ElementSelectWindow.Create();
		}

		public void SetElementBarCommand()
		{
			m_window.SetElementBarCommand( meta_data => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateElementFilterMobListWindow( meta_data.element_type );
			});
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateMenuWindow();
			});
		}

		public void SetElements()
		{
			var acquisition = m_factory.operations.element_list_acquisition;

			m_window.SetElements( acquisition.elements );
		}

		public ElementSelectWindow GetWindow()
		{
			return m_window;
		}
	}
}
