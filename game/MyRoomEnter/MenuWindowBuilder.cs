/*
 * Supplies the building steps that MenuWindowDirector calls in order to assemble the room menu
 * window. Each step wires the window made by CreateWindow to the shared UIFactory: the room-enter
 * manager, the switch to the room select window, and the factory's finished callback for Close.
 */
namespace MyRoomEnter
{
  public class MenuWindowBuilder : IMenuWindowBuilder
  {
    private MenuWindow m_window;
    private UIFactory m_factory;

    public MenuWindowBuilder(UIFactory factory)
    {
      m_factory = factory;
    }

    public void CreateWindow()
    {
      m_window = MenuWindow.Create();
    }

    public void SetRoomEnterManager()
    {
      m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
    }

    public void SetGoOtherRoomButtonCommand()
    {
      m_window.SetGoOtherRoomButtonCommand(() =>
      {
        m_factory.CreateRoomSelectWindow();
      });
    }

    public void SetCloseButtonCommand()
    {
      m_window.SetCloseButtonCommand(m_factory.finished);
    }

    public void SetHelpBookElement()
    {
      m_window.SetHelpBookElement();
    }

    public MenuWindow GetWindow()
    {
      return m_window;
    }

  }
}
