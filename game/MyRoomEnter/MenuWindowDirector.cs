/*
 * Assembles the menu window by running the builder's steps in a fixed order. CreateWindow must
 * come first because every later step uses the window it makes.
 */
namespace MyRoomEnter
{
  public class MenuWindowDirector
  {
    public MenuWindowDirector() { }

    public MenuWindow Create(IMenuWindowBuilder builder)
    {
      builder.CreateWindow();
      builder.SetRoomEnterManager();
      builder.SetGoOtherRoomButtonCommand();
      builder.SetCloseButtonCommand();
      builder.SetHelpBookElement();
      return builder.GetWindow();
    }
  }
}
