/*
 * Assembles the room purchase window by running the builder's steps in order. CreateWindow must
 * come first because every later step uses that window, and money and level only start loading
 * here and arrive later.
 */
using MyRoom;

namespace MyRoomEnter
{
  public class OpenWindowDirector
  {
    public OpenWindowDirector() { }

    public OpenWindow Create(IOpenWindowBuilder builder)
    {
      builder.CreateWindow();
      builder.SetRoomBuyManager();
      builder.SetPossessionMoney();
      builder.SetLevel();
      builder.SetSampleRoomButtonState();
      builder.SetRoomBuyDialogOKCommand();
      builder.SetCancelButtonCommand();
      builder.SetSampleRoomButtonCommand();
      return builder.GetWindow();
    }
  }
}
