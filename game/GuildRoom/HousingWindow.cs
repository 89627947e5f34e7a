/*
 * Runs the guild room housing menu. It wires each menu button to open another window, shows the
 * housing level and the stone and wood amounts against their maximums, and sets up up-down focus
 * navigation and an optional help book. Awake attaches the change-window components,
 * SetWindowFactory then gives them the factory, and Start adds close, help and click routing and
 * the label texts. Clicks on child buttons reach OnChildClick, which runs their command component.
 */
namespace GuildRoom
{

    public class HousingWindow : UiPanelControl
    {

        public static readonly string kResourcePath = "ui/GuildRoom/HousingWindow";

        [UnityEngine.SerializeField]
        UILabel m_left_title_label = null;

        [UnityEngine.SerializeField]
        UILabel m_facility_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_housing_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_close_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_right_title_label = null;

        [UnityEngine.SerializeField]
        UILabel m_stone_label = null;

        [UnityEngine.SerializeField]
        UILabel m_wood_label = null;

        [UnityEngine.SerializeField]
        UILabel m_warehouse_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_create_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_sale_button_label = null;

        [UnityEngine.SerializeField]
        UILabel m_change_button_label = null;

        /// <summary>
        /// SetHelpBookElement hides this button when no help book is set up for this window.
        /// </summary>
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject m_helpBookButton = null;
        private HelpBookElement m_helpBookElement;

        private UIFocusableComponent m_focus = null;

        /// <summary>
        /// Amounts and maximums are cached so each setter can redraw the whole label, which shows
        /// both.
        /// </summary>
        private int m_stone_amount;
        private int m_stone_max;

        private int m_wood_amount;
        private int m_wood_max;

        protected override void Awake()
        {
            base.Awake();

            // Each label sits under its button, so the component goes on the label's parent; the
            // housing button gets none here.
            m_facility_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, UiWindowNameEnum.FacilityListWindow);
            m_warehouse_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, UiWindowNameEnum.WarehouseWindow);
            m_create_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, UiWindowNameEnum.MaterialSelectWindow);
            m_sale_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, UiWindowNameEnum.MaterialSaleWindow);
            m_change_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, UiWindowNameEnum.FurnitureChangeWindow);
        }

        /// <summary>
        /// Must run after Awake, which adds the components looked up here; before that,
        /// GetComponent returns null and the assignment throws.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            m_facility_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_warehouse_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_create_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_sale_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_change_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        /// <summary>
        /// The help book is looked up only when the invite entry exists and is enabled; otherwise
        /// the element stays null and the button is hidden.
        /// </summary>
        public void SetHelpBookElement()
        {
            var contentInviteElement = GlobalResources.GLOBAL_RESOURCES.contentInviteData.Find(UiWindowNameEnum.HousingWindow);
            if (contentInviteElement != null)
            {
                if (contentInviteElement.Value.isEnable)
                {
                    m_helpBookElement = GlobalResources.GLOBAL_RESOURCES.helpBookData.find(contentInviteElement.Value.help_book_id);
                }
            }

            if (m_helpBookElement == null)
            {
                m_helpBookButton.SetActive(false);
            }
        }

        void Start()
        {
            // Closing destroys the parent of this window's object, not only the panel itself.
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = this.transform.parent.gameObject;

            m_helpBookButton.AddComponent<ActionCommandComponent>().action = OnClickHelpBook;

            // Registers this panel on every button, the help book included, so their clicks reach
            // OnChildClick.
            m_facility_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_housing_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_warehouse_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_create_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_sale_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_change_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_helpBookButton.AddComponent<UiComponentControl>().panelControll = this;

            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialTitle);
            m_facility_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialFacility);
            m_housing_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialHousing);
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.globalNameClose);
            m_warehouse_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialWarehouse);
            m_create_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialCreate);
            m_sale_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialSale);
            m_change_button_label.text = StringTable.GetStringTable(StringTable.TableData.rumLobbyMaterialChange);

            UpdateFocusObjects();
        }

        public void SetHousinglevel(int level)
        {
            // The level fills the first placeholder of the localized format.
            m_right_title_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.rumHousingLevel), level);
        }

        public void SetStoneMax(int stone_max)
        {
            m_stone_max = stone_max;
            // Arguments go amount first, then max. SetMaterialAmount(30, 12) before any max is set
            // shows 30 and 12 against a max of 0 until the max setters run.
            m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.rumHousingStone), m_stone_amount, m_stone_max);
        }

        public void SetWoodMax(int wood_max)
        {
            m_wood_max = wood_max;
            m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.rumHousingWood), m_wood_amount, m_wood_max);
        }

        public void SetMaterialAmount(int stone_amount, int wood_amount)
        {
            m_stone_amount = stone_amount;
            m_wood_amount = wood_amount;

            m_stone_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.rumHousingStone), m_stone_amount, m_stone_max);
            m_wood_label.text = string.Format(StringTable.GetStringTable(StringTable.TableData.rumHousingWood), m_wood_amount, m_wood_max);
        }

        /// <summary>
        /// The array order sets the up-down focus order, from the housing button to the facility
        /// button; the help book button is not part of it.
        /// </summary>
        private void UpdateFocusObjects()
        {
            var objects = new UnityEngine.GameObject[] {
                m_housing_button_label.transform.parent.gameObject,
                m_close_button_label.transform.parent.gameObject,
                m_warehouse_button_label.transform.parent.gameObject,
                m_create_button_label.transform.parent.gameObject,
                m_sale_button_label.transform.parent.gameObject,
                m_change_button_label.transform.parent.gameObject,
                m_facility_button_label.transform.parent.gameObject,
            };

            // Destroying the old focus object first keeps a single focus handler on the window
            // when this runs again.
            if (m_focus != null)
            {
                UnityEngine.Object.DestroyImmediate(m_focus.gameObject);
            }
            m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.UP_AND_DOWN, this.gameObject);
        }

        public override void OnChildClick(UnityEngine.GameObject component)
        {
            // Children without a ButtonCommandComponent are ignored.
            var button = component.GetComponent<ButtonCommandComponent>();
            if (button != null)
            {
                button.Execute();
            }
        }

        public override void OnBackKey()
        {
            // Runs the close button's command, so the back key closes the window as the close
            // button does; the button's parent must carry a ButtonCommandComponent.
            m_close_button_label.transform.parent.gameObject.GetComponent<ButtonCommandComponent>().Execute();
        }

        private void OnClickHelpBook()
        {
            // The button is hidden when no help book was found, but its action is still set, so
            // this guard stays.
            if (m_helpBookElement == null)
            {
                return;
            }
            // The window is hidden while the help is open and shown again from the help's
            // callback.
            this.gameObject.SetActive(false);
            var helpBook = HelpContentExec.Create((res) =>
            {
                this.gameObject.SetActive(true);
            }, m_helpBookElement);
            return;
        }

    }

}
