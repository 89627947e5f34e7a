/*
 * Builds the race select window for UIFactory, as ElementSelectWindowBuilder does for elements;
 * CreateWindow must run before the other steps. Picking a race hides this window and opens the mob
 * list for that race; back hides it and returns to the menu.
 */
namespace MobBook
{
	public class RaceSelectWindowBuilder : IRaceSelectWindowBuilder
	{
		RaceSelectWindow m_window;
		UIFactory m_factory;

		public RaceSelectWindowBuilder( UIFactory factory )
		{
			m_factory = factory;
		}

		public void CreateWindow()
		{
			m_window = RaceSelectWindow.Create();
		}

		public void SetRaceBarCommand()
		{
			m_window.SetRaceBarCommand( meta_data => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateRaceFilterMobListWindow( meta_data.race_id );
			});
		}

		public void SetBackButtonCommand()
		{
			m_window.SetBackButtonCommand(() => {
				if( m_window != null ){ m_window.Hide(); }
				m_factory.CreateMenuWindow();
			});
		}

		public void SetRaces()
		{
			m_window.SetRaces( m_factory.operations.race_list_acquisition.races );
		}

		public RaceSelectWindow GetWindow()
		{
			return m_window;
		}
	}
}
