/*
 * Factory for the room-entry flow. Two of its six methods return MyRoom interfaces, so buying a
 * room and reading possession money reuse the MyRoom contracts.
 */
namespace MyRoomEnter
{
    public interface IOperationFactory
    {
        IEnterRoomListAcquisition CreateEnterRoomListAcquisition();
        MyRoom.IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition();
        ILevelConditionAcquisition CreateLevelConditionAcquisition();
        IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition();
        IRoomEnterManager CreateRoomEnterManager();
        MyRoom.IRoomBuyManager CreateRoomBuyManager();
    }
}
