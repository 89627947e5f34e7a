/*
 * Lists everything one lottery draw gave. Create builds the window, whose Awake sets the texts and
 * the bar click handler, and then CreateBar builds one row per won pet and item, highlights the
 * first row and sets up key focus. Clicking a row moves the highlight and asks the manager to show
 * details for that row's item number. OK or back destroys the window, which is what the manager's
 * waiting coroutine watches for.
 */
using UnityEngine;
using System.Collections.Generic;

public class CopperCoinGashaResultWindow : UiPanelControl {
	private static readonly string RESOURCE_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaResultWindow";

	// ========================================
	//		SerializeField
	// ========================================
	[SerializeField]
	private UILabel m_title_label = null;
	[SerializeField]
	private UILabel m_message_label = null;
	[SerializeField]
	private UILabel m_ok_button_label = null;

	[SerializeField]
	private ScrollBarPanel_lambda m_scroll_bar_panel = null;
	[SerializeField]
	private UIPanel m_scroll_panel = null;

	// ========================================
	//		Member
	// ========================================
	private CopperCoinGashaManager m_gasha_manager = null;
	private List<CopperCoinGashaLineupBar> m_bar_list = null;
	private CopperCoinGashaLineupBar m_select_bar = null;

	private UIFocusableComponent m_focus = null;

	// ========================================
	//		Create
	// ========================================
	public static CopperCoinGashaResultWindow Create(GameGachaDoResponse res, CopperCoinGashaManager gasha_manager) {
		CopperCoinGashaResultWindow window = CreateUi ("UI Root (2D)", RESOURCE_PATH).GetComponent<CopperCoinGashaResultWindow>();
		window.m_gasha_manager = gasha_manager;
		// Awake has already run inside CreateUi, so the click handler is in place before any bar
		// exists.
		window.CreateBar (res);

		return window;
	}

	// ========================================
	//		MonoBehaviourMessage
	// ========================================
	override protected void Awake() {
		base.Awake ();

		m_title_label.text = StringTable.GetStringTable ((StringTable.TableData)4047);
		m_message_label.text = StringTable.GetStringTable ((StringTable.TableData)4048);
		m_ok_button_label.text = StringTable.GetStringTable ((StringTable.TableData)10);

		// ボタン
		m_ok_button_label.transform.parent.gameObject.AddComponent<UiComponentControl> ().panelControll = this;

		// The scroll panel reports the clicked bar's GameObject, and its lineup bar component is
		// passed to ClickBar.
		m_scroll_bar_panel.BarClickFunc = (GameObject bar) => {
			CopperCoinGashaLineupBar lineup_bar = bar.GetComponent<CopperCoinGashaLineupBar>();
			ClickBar(lineup_bar);
		};
	}

	// ========================================
	//		Public
	// ========================================
	public void CreateBar(GameGachaDoResponse res) {
		// The per-bar callback does nothing, and all filling happens in the list callback once
		// every bar exists. The bar count is the number of pets plus the number of items.
		m_scroll_bar_panel.CreateAndSetBar<CopperCoinGashaLineupBar> (
			(CopperCoinGashaLineupBar bar, int idx) => {
		},
			(List<CopperCoinGashaLineupBar> list) => {
				m_bar_list = list;

				CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer> initializers = new CompactDictionary<CopperCoinGashaWindow.LineupBarKind, CopperCoinGashaLineupBarInitializer>();
				initializers.Add(CopperCoinGashaWindow.LineupBarKind.USE_ITEM, new CopperCoinGashaUseItemBarInitializer());
				initializers.Add(CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR, new CopperCoinGashaWeaponArmorBarInitializer());
				initializers.Add(CopperCoinGashaWindow.LineupBarKind.AVATER, new CopperCoinGashaAvatarBarInitializer());
				initializers.Add (CopperCoinGashaWindow.LineupBarKind.PET, new CopperCoinGashaPetBarInitializer ());

				// Both loops share idx, so pets fill the first rows and items follow. With 2 pets
				// and 3 items, rows 0 and 1 are pets and rows 2 to 4 are items.
				var idx = 0;

				for (int i = 0; i < res.gain_pet_infoS.Length; i++) {
					var item = GlobalResources.GLOBAL_RESOURCES.itemData.find (res.gain_pet_infoS [i].pet_symbol_item_no);
					initializers [CopperCoinGashaWindow.LineupBarKind.PET].InitializeBar (m_bar_list [idx], item);
					m_bar_list [idx].is_new = false;
					idx++;
				}

				for(int i=0; i<res.gain_item_infoS.Length; ++i) {
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(res.gain_item_infoS[i].item_no);

					CopperCoinGashaLineupBarInitializer initializer = null;
					// Avatar gear is checked first, so an item that is both avatar and weapon or
					// armour gets the avatar row. Anything that is neither avatar gear nor a
					// weapon or armour becomes a use item.
					if (itemElement.isAvatarWeapon || itemElement.isAvatarArmor) {
						initializer = initializers [CopperCoinGashaWindow.LineupBarKind.AVATER];
					} else if (itemElement.isWeapon || itemElement.isArmor) {
						initializer = initializers [CopperCoinGashaWindow.LineupBarKind.WAPON_ARMOR];
					} else {
						initializer = initializers [CopperCoinGashaWindow.LineupBarKind.USE_ITEM];
					}
					initializer.InitializeBar (m_bar_list [idx], itemElement);
					m_bar_list [idx].is_new = false;
					idx++;
				}
			},
			res.gain_item_infoS.Length + res.gain_pet_infoS.Length,
			CopperCoinGashaLineupBar.BAR_RES_PATH
		);

		// NGUI clip range: centred at 0,0 with a 450 by 450 visible area.
		m_scroll_panel.clipRange = new Vector4(0f, 0f, 450f, 450f); 

		// m_bar_list was set in the list callback, and the first non-null bar becomes the
		// highlighted selection.
		foreach (CopperCoinGashaLineupBar bar in m_bar_list) {
			if (bar == null) {
				continue;
			}
			bar.ChangeColor (true);
			m_select_bar = bar;
			break;
		}

		SetFocus ();
	}

	private void ClickBar(CopperCoinGashaLineupBar bar) {
		// Clicking the bar that is already selected keeps it highlighted instead of toggling it
		// off.
		if (m_select_bar != bar) {
			m_select_bar.ChangeColor (false);
		}
		m_select_bar = bar;
		m_select_bar.ChangeColor (true);

		// For pet rows the element is the pet symbol item, so that item's number is the one
		// passed.
		m_gasha_manager.ShowStatusWindow (gameObject, bar.element.itemNo);
	}

	// ========================================
	//		Override
	// ========================================
	override public void OnChildClick(GameObject component) {
		// Only the child named OKButton closes the window, and other routed clicks are ignored.
		if (component.name == "OKButton") {
			Destroy (gameObject);
		}
	}

	override public void OnBackKey() {
		Destroy (gameObject);
	}

	// ========================================
	//		Private
	// ========================================
	private void SetFocus() {
		List<GameObject> objects = new List<GameObject> ();
		foreach (CopperCoinGashaLineupBar bar in m_bar_list) {
			objects.Add (bar.gameObject);
		}
		objects.Add (m_ok_button_label.transform.parent.gameObject);

		// The earlier focus object is destroyed so that repeated calls do not stack focus
		// handlers.
		if (m_focus != null) {
			Destroy (m_focus.gameObject);
		}

		m_focus = UIFocusableComponent.CreateAndSetFocus (objects.ToArray (), UIFocusableComponent.OperationMode.VERTICAL, gameObject);
		// Cancel moves focus to the OK button instead of closing, and focus also starts on that
		// button.
		m_focus.onCancelKeyAction = () => {
			m_focus.SelectObject(m_ok_button_label.transform.parent.gameObject, false);
		};
		m_focus.SelectObject (m_ok_button_label.transform.parent.gameObject, false);
	}
}
