/*
 * Edit panel for one placed furniture object. Awake links the move, removal and accessory buttons
 * to ChangeWindowComponent with a window type, sets their texts, and builds a preview camera under
 * a new pivot object whose viewport spans two UI corners. After creation, SetWindowFactory must be
 * called so the buttons can open windows, and SetFurniture aims the camera, places a marker effect
 * and hides buttons that do not apply. OnDestroy removes the pivot, with the camera under it, and
 * the marker effect.
 */
using UnityEngine;

namespace FurnitureControl
{
    public class FurnitureEditWindow : UiPanelControl
    {
        public static readonly string kResourcePath = "ui/FurnitureControl/FurnitureEditWindow";

        /// <summary>左タイトル</summary>
        [SerializeField]
        private UILabel m_left_title_label;
        /// <summary>移動ボタン</summary>
        [SerializeField]
        private UILabel m_move_button_label;
        /// <summary>撤去ボタン</summary>
        [SerializeField]
        private UILabel m_removal_button_label;
        /// <summary>アクセサリーボタン</summary>
        [SerializeField]
        private UILabel m_accessory_button_label;
        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private UILabel m_close_button_label;
        /// <summary>右タイトル</summary>
        [SerializeField]
        private UILabel m_right_title_label;
        /// <summary>カメラ</summary>
        [SerializeField]
        private GameObject m_camera_prefab;
        /// <summary>カメラモニターの左上部</summary>
        [SerializeField]
        private Transform m_top_left;
        /// <summary>カメラのモニターの右下</summary>
        [SerializeField]
        private Transform m_bottom_right;
        /// <summary>カメラ</summary>
        private Camera m_camera;
        /// <summary>コンポーネントを取り付けるオブジェクト</summary>
        private GameObject m_camera_pivot;
        /// <summary>ターゲットエフェクト</summary>
        private EffectController m_target_effect;
        /// <summary>フォーカス管理</summary>
        private UIFocusableComponent m_focus;

        protected override void Awake()
        {
            base.Awake();
            // Each button object is the label's parent; its window type is stored as an int.
            m_move_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)FurnitureButtonWindowFactory.WindowType.MOVE);
            m_removal_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)FurnitureButtonWindowFactory.WindowType.REMOVAL);
            m_accessory_button_label.transform.parent.gameObject.AddComponent<ChangeWindowComponent>().Set(this.gameObject, (int)FurnitureButtonWindowFactory.WindowType.LOCATION);

            m_left_title_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_EDIT_LEFT_TITLE);
            m_move_button_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_EDIT_MOVE_BUTTON);
            m_removal_button_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITIRE_EDIT_REMOVAL_BUTTON);
            m_accessory_button_label.text = StringTable.GetStringTable(StringTable.TableData.FURNITURE_EDIT_ACCESSORY_BUTTON);
            m_close_button_label.text = StringTable.GetStringTable(StringTable.TableData.COMMON_CLOSE_BUTTON_LABEL);

            // The camera is parented to a pivot so SetFurniture can place and turn the pivot while
            // the camera keeps its preview offset.
            m_camera = Instantiate(m_camera_prefab).GetComponent<Camera>();
            m_camera_pivot = new GameObject("PreviewCameraPivot");
            m_camera.transform.parent = m_camera_pivot.transform;
            UIViewport viewport = m_camera.GetComponent<UIViewport>();

            // Without a UIViewport, the corners and source camera are not set.
            if (viewport != null)
            {
                viewport.topLeft = m_top_left;
                viewport.bottomRight = m_bottom_right;
                // The UI root camera is looked up by name; if it is absent, sourceCamera is left
                // unset.
                GameObject root_camera = GameObject.Find(GameConstants.UI_ROOT_PATH + "/Camera");

                if (root_camera)
                {
                    viewport.sourceCamera = root_camera.GetComponent<Camera>();
                }
            }
        }

        /// <summary>
        /// Must run after Awake, which adds the ChangeWindowComponent each button needs; otherwise
        /// GetComponent returns null and this throws.
        /// </summary>
        public void SetWindowFactory(IWindowFactory factory)
        {
            m_move_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_removal_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
            m_accessory_button_label.transform.parent.gameObject.GetComponent<ChangeWindowComponent>().window_factory = factory;
        }

        public void SetFurniture(GuildRoomEdit.FurnitureObject furniture_object)
        {
            // A null object leaves the window unchanged.
            if (furniture_object == null)
            {
                return;
            }

            FurnitureElement element = furniture_object.furniture.furniture_element;

            // With no element, the title, camera, marker and placement check are all skipped.
            if (element != null)
            {
                m_right_title_label.text = element.name;
                PreviewSettingElement setting = element.preview_element;

                if (setting != null)
                {
                    // Skipped when the element has no preview setting; the scaling below still
                    // applies.
                    setting.PreviewSetting(m_camera);
                }
                // Moves the camera 1.5 times further from the pivot along its local offset, so (0,
                // 2, -4) becomes (0, 3, -6).
                m_camera.transform.localPosition *= 1.5f;

                // The pivot takes the furniture's world position and rotation, so the preview
                // offset follows the furniture's facing.
                m_camera_pivot.transform.position = furniture_object.transform.position;
                m_camera_pivot.transform.eulerAngles = furniture_object.transform.eulerAngles;

                // Only when no marker exists yet is a new effect started; otherwise the existing
                // one is moved.
                if (!m_target_effect)
                {
                    EffectManager.StartEffect
                    (
                        (effect) =>
                        {
                            m_target_effect = effect;
                            // autoDestroy is turned off; OnDestroy removes the marker through
                            // EffectManager instead.
                            m_target_effect.autoDestroy = false;
                            m_target_effect.transform.position = furniture_object.target_effect_position;
                        },
                        "MARKER_W",
                        -1f,
                        0f
                    );
                }
                else
                {
                    m_target_effect.transform.position = furniture_object.target_effect_position;
                }

                // Move is shown only when both low bits of placement_category are clear: 4 shows
                // it, while 1, 2, 3 or 5 hide it.
                m_move_button_label.transform.parent.gameObject.SetActive((element.placement_category & 3) == 0);
            }

            // A move button that is still visible is also hidden when the furniture sits on a
            // pedestal; if element was null, the button's earlier state is what gets checked.
            if (m_move_button_label.transform.parent.gameObject.activeSelf)
            {
                m_move_button_label.transform.parent.gameObject.SetActive(!furniture_object.on_pedestal);
            }

            // Checked even when there is no element, so it always follows the current object's
            // location_count.
            m_accessory_button_label.transform.parent.gameObject.SetActive(furniture_object.location_count > 0);
        }

        // Use this for initialization
        void Start()
        {
            // Closing destroys the window's parent object, not just this panel.
            m_close_button_label.transform.parent.gameObject.AddComponent<CloseWindowComponent>().destroy_object = base.transform.parent.gameObject;
            m_move_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_removal_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_accessory_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            m_close_button_label.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
            UpdateFocus();
        }

        public override void OnChildClick(GameObject component)
        {
            ButtonCommandComponent command_componet = component.GetComponent<ButtonCommandComponent>();

            // Clicks on objects without a ButtonCommandComponent do nothing.
            if (command_componet != null)
            {
                command_componet.Execute();
            }
        }

        public override void OnBackKey()
        {
            // The back key acts as the close button.
            OnChildClick(m_close_button_label.transform.parent.gameObject);
        }

        private void UpdateFocus()
        {
            // Focus cycles move, removal, accessory, close; buttons hidden by SetFurniture stay in
            // this array.
            GameObject[] objects = new GameObject[]
            {
                m_move_button_label.transform.parent.gameObject,
                m_removal_button_label.transform.parent.gameObject,
                m_accessory_button_label.transform.parent.gameObject,
                m_close_button_label.transform.parent.gameObject
            };

            // The old focus object is destroyed first, so only one remains.
            if (m_focus != null)
            {
                Destroy(m_focus.gameObject);
            }

            m_focus = UIFocusableComponent.CreateAndSetFocus(objects, UIFocusableComponent.OperationMode.CYCLIC, this.gameObject);
        }

        private void OnDestroy()
        {
            if (m_camera_pivot != null)
            {
                // DestroyImmediate removes the pivot and the preview camera under it at once.
                DestroyImmediate(m_camera_pivot);
            }

            if (m_target_effect != null)
            {
                // The marker is removed through EffectManager.inst, since its autoDestroy was
                // turned off.
                EffectManager.inst.RemoveEffect(m_target_effect);
            }
        }
    }
}
