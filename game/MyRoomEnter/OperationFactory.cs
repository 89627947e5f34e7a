/*
 * Creates the six operation objects that Operations holds for the room entry screens. Every call
 * returns a fresh instance of a fixed concrete class with nothing cached, so calling a method
 * twice yields two independent objects.
 */
using MyRoom;

namespace MyRoomEnter
{
  public class OperationFactory : IOperationFactory
  {
    public OperationFactory() { }

    public IEnterRoomListAcquisition CreateEnterRoomListAcquisition()
    {
      return new EnterRoomListAcquisition();
    }

    public IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition()
    {
      return new PossessionMoneyAcquisition();
    }

    public ILevelConditionAcquisition CreateLevelConditionAcquisition()
    {
      return new LevelConditionAcquisition();
    }

    public IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition()
    {
      return new RoomOpenStatusAcquisition();
    }

    public IRoomEnterManager CreateRoomEnterManager()
    {
      return new RoomEnterManager();
    }

    public IRoomBuyManager CreateRoomBuyManager()
    {
      return new RoomBuyManager();
    }
  }
}
