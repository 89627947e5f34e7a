/*
 * Builds a mob list window for one race id; as with the other list builders, CreateWindow must run
 * first. The title is the race name from monsterRaceData and stays unset when the id is unknown.
 * The mobs come from the shared race acquisition after it is filtered on m_race_id. Back deletes
 * the window and reopens race select.
 */
using UnityEngine;


namespace MobBook
{
	public class RaceFilterMobListWindowBuilder : IMobListWindowBuilder
	{
		MobListWindow m_window;
		UIFactory m_factory;
		byte m_race_id;

		public RaceFilterMobListWindowBuilder(
			UIFactory factory,
			byte race_id
		){
			m_factory = factory;
			m_race_id = race_id;
		}

		public void CreateWindow()
		{
			m_window = MobListWindow.Create();
		}

		public void SetLeftTitleText()
		{
			MonsterRaceElement monster_race_element = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find( m_race_id );
			if( monster_race_element != null ){
				m_window.SetLeftTitleText( monster_race_element.name );
			}
		}

		public void SetMobs()
		{
			var acquisition = m_factory.operations.filtering_race_mob_list_acquisition;
			acquisition.FilteringRace( m_race_id );

			m_window.SetMobs( acquisition.mobs );
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Delete(); }
				m_factory.CreateRaceSelectWindow();
			});
		}

		public MobListWindow GetWindow()
		{
			return m_window;
		}
	}
}
