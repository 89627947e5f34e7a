/*
 * Assembles the room select window by running the builder's steps in order. The window is created
 * first because every later step uses it.
 */
namespace MyRoomEnter
{
  public class RoomSelectWindowDirector
  {
    public RoomSelectWindowDirector() { }

    public RoomSelectWindow Create(IRoomSelectWindowBuilder builder)
    {
      builder.CreateWindow();
      builder.SetRoomEnterManager();
      builder.SetRoomListAcquisition();
      builder.SetBackButtonCommand();
      return builder.GetWindow();
    }
  }
}
