/*
 * Supplies the building steps for the room purchase window, wiring it to the buy manager and to
 * the money and level readers held in the UIFactory's operations. Money and level load
 * asynchronously, and each completion pushes its value into the window, which enables Buy only
 * once both checks pass. A successful purchase leads to the menu window, while Cancel and the
 * sample room button both end with the factory's finished callback.
 */
namespace MyRoomEnter
{
  public class OpenWindowBuilder : IOpenWindowBuilder
  {
    private OpenWindow m_window;
    private UIFactory m_factory;

    public OpenWindowBuilder(UIFactory factory)
    {
      m_factory = factory;
    }

    public void CreateWindow()
    {
      m_window = OpenWindow.Create();
    }

    public void SetRoomBuyManager()
    {
      m_window.SetRoomBuyManager(m_factory.operations.room_buy_manager);
    }

    public void SetPossessionMoney()
    {
      MyRoom.IPossessionMoneyAcquisition possession_money = m_factory.operations.possession_money_acquisition;
      possession_money.UpdateStart(() =>
        {
          // Unity treats a destroyed window as null, so a reply that arrives after the window has
          // closed is dropped.
          if (m_window == null)
          {
            return;
          }
          m_window.SetPossessionMoney(possession_money.possession_money);
        });
    }

    public void SetLevel()
    {
      ILevelConditionAcquisition level_condition = m_factory.operations.level_condition_acquisition;
      level_condition.UpdateStart(() =>
        {
          if (m_window == null)
          {
            return;
          }
          m_window.SetLevel(level_condition.level, level_condition.is_rein_carnation_ok);
        });
    }

    public void SetRoomBuyDialogOKCommand()
    {
      m_window.SetRoomBuyDialogOKCommand(() =>
        {
          m_factory.CreateMenuWindow();
        });
    }

    public void SetCancelButtonCommand()
    {
      m_window.SetCancelButtonCommand(m_factory.finished);
    }

    public OpenWindow GetWindow()
    {
      return m_window;
    }

    public void SetSampleRoomButtonState()
    {
      m_window.SetSampleRoomButtonState();
    }

    public void SetSampleRoomButtonCommand()
    {
      m_window.SetSampleRoomButtonCommand(m_factory.finished);
    }
  }
}
