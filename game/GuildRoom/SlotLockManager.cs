/*
 * Locks or unlocks the selected production slot on the server by its frame index: LockStart sends
 * true and LockRelease sends false. select_frame_manager must be set, with a situation, before
 * either call.
 */
namespace GuildRoom
{

    public class SlotLockManager : ISlotLockManager
    {
        private ISelectProductionSituationManager m_select_frame_manager;

        public SlotLockManager()
        {
        }

        public ISelectProductionSituationManager select_frame_manager
        {
            set
            {
                m_select_frame_manager = value;
            }
        }

        public UnityEngine.Coroutine LockRelease(System.Action dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            // dst runs whatever the result is, so callers go on even when the unlock request
            // fails.
            return CommonApi.GuildRoomHouseSlotLock((result) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                dst();
            }, m_select_frame_manager.situation.frame_index, false);
        }

        public UnityEngine.Coroutine LockStart(System.Action<bool> dst)
        {
            ConnectCounter.GetInstance().PlusCount();

            return CommonApi.GuildRoomHouseSlotLock((result) =>
            {
                ConnectCounter.GetInstance().MinusCount();

                // Only SUCCESS counts as locked; any other result gives false.
                var is_lock = result == ServerApiResult.SUCCESS;

                dst(is_lock);
            }, m_select_frame_manager.situation.frame_index, true);
        }

    }
}
