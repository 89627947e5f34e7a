/*
 * Holds the shared operation objects that the window builders read through the UIFactory. All six
 * properties are null until CreateOperations fills them from a factory, so it must run before any
 * builder step uses them. Calling it again replaces every object with a new one, while windows
 * already built keep the instances they were given.
 */
using MyRoom;

namespace MyRoomEnter
{
  public class Operations
  {

    public Operations()
    {
    }

    public IEnterRoomListAcquisition enter_room_list_acquisition
    {
      get; set;
    }

    public IPossessionMoneyAcquisition possession_money_acquisition
    {
      get; set;
    }

    public ILevelConditionAcquisition level_condition_acquisition
    {
      get; set;
    }

    public IRoomOpenStatusAcquisition room_open_status_acquisition
    {
      get; set;
    }

    public IRoomEnterManager room_enter_manager
    {
      get; set;
    }

    public IRoomBuyManager room_buy_manager
    {
      get; set;
    }

    public void CreateOperations(IOperationFactory factory)
    {
      enter_room_list_acquisition = factory.CreateEnterRoomListAcquisition();
      possession_money_acquisition = factory.CreatePossessionMoenyAcquisition();
      level_condition_acquisition = factory.CreateLevelConditionAcquisition();
      room_open_status_acquisition = factory.CreateRoomOpenStatusAcquisition();
      room_enter_manager = factory.CreateRoomEnterManager();
      room_buy_manager = factory.CreateRoomBuyManager();
    }

  }
}
