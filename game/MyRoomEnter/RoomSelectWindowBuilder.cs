/*
 * Supplies the building steps for the window that lists other players' rooms, giving it the shared
 * room-enter manager and room list reader from the UIFactory's operations. Its back button returns
 * to the menu window through the factory.
 */
namespace MyRoomEnter
{
  public class RoomSelectWindowBuilder : IRoomSelectWindowBuilder
  {
    private RoomSelectWindow m_window;
    private UIFactory m_factory;

    public RoomSelectWindowBuilder(UIFactory factory)
    {
      m_factory = factory;
    }

    public void CreateWindow()
    {
      m_window = RoomSelectWindow.Create();
    }

    public void SetRoomEnterManager()
    {
      m_window.SetRoomEnterManager(m_factory.operations.room_enter_manager);
    }

    public void SetRoomListAcquisition()
    {
      m_window.SetRoomListAcquisition(m_factory.operations.enter_room_list_acquisition);
    }

    public void SetBackButtonCommand()
    {
      m_window.SetBackButtonCommand(() =>
      {
        m_factory.CreateMenuWindow();
      });
    }

    public RoomSelectWindow GetWindow()
    {
      return m_window;
    }
  }
}
