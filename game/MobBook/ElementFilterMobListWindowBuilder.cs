/*
 * Builds a mob list window filtered by one element type, as one of the builders UIFactory drives.
 * CreateWindow must run first, since every later step uses m_window. The title puts the element
 * name into a string table format. The mobs come from the factory's shared acquisition after it is
 * filtered on m_element_type. Back deletes this window and reopens the element select window.
 */
using UnityEngine;


namespace MobBook
{
	public class ElementFilterMobListWindowBuilder : IMobListWindowBuilder
	{
		MobListWindow m_window;
		UIFactory m_factory;
		ElementType m_element_type;

		public ElementFilterMobListWindowBuilder(
			UIFactory factory,
			ElementType element_type
		){
			m_factory = factory;
			m_element_type = element_type;
		}

		public void CreateWindow()
		{
			m_window = MobListWindow.Create();
		}

		public void SetLeftTitleText()
		{
			string title_text = string.Format( StringTable.GetStringTable( 4062 ), CommonUtil.GetElementTypeName( m_element_type, false ) );
			m_window.SetLeftTitleText( title_text );
		}

		public void SetMobs()
		{
			var acquisition = m_factory.operations.filtering_element_mob_list_acquisition;
			acquisition.FilteringElement( m_element_type );

			m_window.SetMobs( acquisition.mobs );
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateElementSelectWindow();
			});
		}

		public MobListWindow GetWindow()
		{
			return m_window;
		}
	}
}
