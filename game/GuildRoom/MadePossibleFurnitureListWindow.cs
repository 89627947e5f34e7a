/*
 * Furniture list window opened from code, whose back button runs an action given by the caller
 * instead of changing windows.
 */
namespace GuildRoom
{

    public class MadePossibleFurnitureListWindow : FurnitureListWindow
    {
        public static MadePossibleFurnitureListWindow Create()
        {
            // Creates the prefab under the UI root and returns its component, or null if the
            // prefab has none.
            return CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildRoom/MadePossibleFurnitureListWindow", false).GetComponent<MadePossibleFurnitureListWindow>();
        }

        protected override void Awake()
        {
            base.Awake();

            // The change-window component is swapped for an action component; SetBackButtonAction
            // supplies the action later.
            DestroyImmediate(back_button.GetComponent<ChangeWindowComponent>());
            back_button.AddComponent<ActionCommandComponent>();

            left_title_label_text = StringTable.GetStringTable(StringTable.TableData.rumHpPriorityTitle);
            back_button_label_text = StringTable.GetStringTable(StringTable.TableData.globalNameBack);
        }
        protected override void Start()
        {
            base.Start();

            // Runs the pull-down's callback once after base setup, without waiting for a user
            // choice.
            pull_down.ExecuteCallBack();

            this.transform.SetLocalPosZ(-20.0f);
        }

        public void SetBackButtonAction(System.Action act)
        {
            back_button.GetComponent<ActionCommandComponent>().action = act;
        }
    }
}
