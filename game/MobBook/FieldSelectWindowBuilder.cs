/*
 * Builds the field select window, and CreateWindow must run first. Picking a field bar hides this
 * window and opens the mob list for that bar's id. Back hides it and reopens the menu. The fields
 * are passed on unfiltered from the factory's field acquisition.
 */
using UnityEngine;

namespace MobBook
{
	public class FieldSelectWindowBuilder : IFieldSelectWindowBuilder
	{
		FieldSelectWindow m_window;
		UIFactory m_factory;

		public FieldSelectWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = FieldSelectWindow.Create();
		}

		public void SetFieldBarCommand()
		{
			m_window.SetFieldBarCommand( meta_data => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateFieldFilterMobListWindow( meta_data.id );
			});
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateMenuWindow();
			});
		}

		public void SetFields()
		{
			var acquisition = m_factory.operations.field_list_acquisition;
			m_window.SetFields( acquisition.fields );
		}

		public FieldSelectWindow GetWindow()
		{
			return m_window;
		}
	}
}
