/*
 * Extends the window-change button so it first releases the selected slot's lock on the server,
 * and runs the normal change only after that request returns.
 */
namespace GuildRoom
{

    public class LockReleaseChangeWindowComponent : ChangeWindowComponent
    {
        private ISlotLockManager m_slot_lock_manager;

        public LockReleaseChangeWindowComponent()
        {
        }

        public ISlotLockManager slot_lock_manager
        {
            set
            {
                m_slot_lock_manager = value;
            }
        }

        public override void Execute()
        {
            if (m_slot_lock_manager != null)
            {
                m_slot_lock_manager.LockRelease(() =>
                {
                    base.Execute();
                });
                // Without this return, base.Execute would run twice: once now and again in the
                // callback.
                return;
            }

            base.Execute();
        }

    }

}
