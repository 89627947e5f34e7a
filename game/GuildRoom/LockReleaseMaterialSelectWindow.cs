/*
 * Material selection window that passes the slot lock manager on to its lock-release furniture
 * create panel, which must be assigned in the prefab.
 */
namespace GuildRoom
{

    public class LockReleaseMaterialSelectWindow : MaterialSelectWindow
    {
        public static readonly string kResourcePath = "ui/GuildRoom/LockReleaseMaterialSelectWindow";

        [UnityEngine.SerializeField]
        private LockReleaseFurnitureCreateUI m_lock_release_furniture_create = null;


        protected override void Awake()
        {
            base.Awake();
        }

        public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
        {
            m_lock_release_furniture_create.SetSlotLockManager(slot_lock_manager);
        }
    }
}
