/*
 * Furniture create panel whose create and close buttons release the selected slot's lock before
 * they change windows.
 */
namespace GuildRoom
{

    public class LockReleaseFurnitureCreateUI : FurnitureCreateUI
    {

        public LockReleaseFurnitureCreateUI()
        {
        }

        protected override void Awake()
        {
            base.Awake();

            // The old components are removed at once because the new type derives from
            // ChangeWindowComponent; keeping both would make GetComponent lookups ambiguous.
            DestroyImmediate(furniture_create_button.GetComponent<ChangeWindowComponent>());
            DestroyImmediate(close_button.GetComponent<ChangeWindowComponent>());

            furniture_create_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
            close_button.AddComponent<LockReleaseChangeWindowComponent>().window_object = gameObject;
        }

        /// <summary>
        /// Call after Awake; without it, the buttons change windows without any unlock request.
        /// </summary>
        public void SetSlotLockManager(ISlotLockManager slot_lock_manager)
        {
            furniture_create_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
            close_button.GetComponent<LockReleaseChangeWindowComponent>().slot_lock_manager = slot_lock_manager;
        }

    }
}
