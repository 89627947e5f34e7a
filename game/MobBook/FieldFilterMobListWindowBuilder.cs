/*
 * Builds a mob list window for one field; as with the other list builders, CreateWindow must run
 * first. The title is the field's name and stays unset when the field id has no data. The mobs
 * come from the shared field acquisition after it is filtered on m_field_id. Back deletes the
 * window and reopens field select.
 */
using UnityEngine;


namespace MobBook
{
	public class FieldFilterMobListWindowBuilder : IMobListWindowBuilder
	{
		MobListWindow m_window;
		UIFactory m_factory;
		int m_field_id;

		public FieldFilterMobListWindowBuilder(
			UIFactory factory,
			int field_id
		){
			m_factory = factory;
			m_field_id = field_id;
		}

		public void CreateWindow()
		{
			m_window = MobListWindow.Create();
		}

		public void SetLeftTitleText()
		{
			FieldElement field_element = GlobalResources.GLOBAL_RESOURCES.fieldData.find( m_field_id );
			if( field_element != null ){
				m_window.SetLeftTitleText( field_element.field_jname );
			}
		}

		public void SetMobs()
		{
			var acquisition = m_factory.operations.filtering_field_mob_list_acquisition;
			acquisition.FilteringField( m_field_id );

			m_window.SetMobs( acquisition.mobs );
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateFieldSelectWindow();
			});
		}

		public MobListWindow GetWindow()
		{
			return m_window;
		}
	}
}
