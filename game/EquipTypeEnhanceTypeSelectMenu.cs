/*
 * Second step of the menu: lists every enhancement type as a bar and shows the selected equipment.
 * For the clicked bar it shows the material and gold cost taken from EquipTypeEnhanceManager. OK
 * hands the chosen element back through the callback given to Create and moves to Confirm. If
 * materials or gold are short, OK shows a message window instead. Close or Back returns to item
 * select. InitInfo must run after the manager has a selected, non-empty equip slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipTypeEnhanceTypeSelectMenu : UiPanelControl {

	[SerializeField] private UILabel m_leftTitleLabel;
	[SerializeField] private UILabel m_rightTitleLabel;
	[SerializeField] private UILabel m_typeEnhanceDescLabel;
	[SerializeField] private UILabel m_costMatetialLabel;
	[SerializeField] private UILabel m_costMatetialTitleLabel;
    [SerializeField] private UILabel m_costMoneyLabel;
    [SerializeField] private UILabel m_costMoneyTitleLabel;
	[SerializeField] private UILabel m_okButtonLabel;
	[SerializeField] private UILabel m_closeButtonLabel;
	[SerializeField] private MatDispPanel m_matDispPanel;
	[SerializeField] private ScrollBarPanel m_ScrollBarPanel;
	[SerializeField] private GameObject m_itemBarBaseCreatePoint;
	[SerializeField] private UIButton m_okButton;
	[SerializeField] private UISprite m_okButtonBack;

	/// <summary>
	/// Filled with the "none" bar first and the type bars after it, so index 0 is always the
	/// no-type option.
	/// </summary>
	private List<NameBar> m_BarList = new List<NameBar>();
    private System.Action<ItemTypeEnhanceElement> m_Result;
    /// <summary>
    /// Set while InitInfo rebuilds the bars so a Back press cannot switch state halfway through.
    /// </summary>
    private bool m_backEventSkip = false;
	private UIFocusableComponent m_FocusCom;
    private ItemBarBase m_itemBarBaseObject;
    /// <summary>
    /// Recomputed on every bar click from both the material check and the gold check; ClickOK
    /// branches on it.
    /// </summary>
    private bool m_enhanceEnable;

    private readonly Color32 ON_BUTTON_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// Greyed tint used on the OK button, its background and its label while the "none" bar is
    /// selected.
    /// </summary>
    private readonly Color32 OFF_BUTTON_COLOR = new Color32(121, 121, 121, 255);

    private ItemTypeEnhanceElement m_selectTypeEnhanceEle;
    
    public static EquipTypeEnhanceTypeSelectMenu Create(System.Action<ItemTypeEnhanceElement> in_result)
    {
        var prefab = CommonApiBase.CreateUi (GameConstants.UI_ROOT_PATH, "ui/EquipTypeEnhanceMenu/EquipTypeEnhanceTypeSelectMenu");
        var menu = prefab.GetComponent<EquipTypeEnhanceTypeSelectMenu>();
        menu.m_Result = in_result;
        return menu;
    }

    protected override void Awake()
    {
        base.Awake();
		// Ties the close and OK button objects to this panel, so their clicks reach this panel's
		// click handling.
		m_closeButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
        m_okButtonLabel.transform.parent.gameObject.AddComponent<UiComponentControl>().panelControll = this;
		m_leftTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_18061);
		m_typeEnhanceDescLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_18064);
		m_costMatetialLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_3501);
		m_costMatetialTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_3500);
        m_costMoneyTitleLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_3502);
        m_okButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_00003);
        m_closeButtonLabel.text = StringTable.GetStringTable(StringTable.TableData.STRING_00000);
        // The equipment preview bar is created once per menu object and reused; InitInfo only
        // refills its data.
        m_itemBarBaseObject = ItemBarBase.Create();
		m_itemBarBaseObject.transform.parent = m_itemBarBaseCreatePoint.transform;
		m_itemBarBaseObject.transform.localPosition = Vector3.zero;
		m_itemBarBaseObject.transform.localScale = new Vector3(1,1,1);
    }

    /// <summary>
    /// Destroys and rebuilds all bars on each visit, so entering repeatedly never stacks
    /// duplicates.
    /// </summary>
    public IEnumerator InitInfo() {
        m_backEventSkip = true;

        m_ScrollBarPanel.AllBarDestroy();
        m_BarList.Clear();
        CreateNullBar();
        foreach (var ele in GlobalResources.GLOBAL_RESOURCES.itemTypeEnhanceData.elements) {
            CreateBar(ele);
        }

        var info = EquipTypeEnhanceManager.inst.SelectEquipItem;
        // Bag.Value fails on an empty slot, which is why an item must be selected before this
        // step.
        m_itemBarBaseObject.SetItem (info.Bag.Value);
        if (info.WeaponInfo != null) {
            m_itemBarBaseObject.SetWeaponUniqueInfo(info.Bag.Value, info.WeaponInfo);
        }else if(info.ClothInfo != null) {
            m_itemBarBaseObject.SetClothUniqueInfo(info.Bag.Value, info.ClothInfo);
        }

        m_backEventSkip = false;

        // Starting on the "none" bar leaves OK disabled and the cost texts empty until a real type
        // is picked.
        ClickBar(m_BarList[0]);
        SetFocus();
        yield break;
    }

    /// <summary>
    /// Types whose race id has no entry in monsterRaceData get no bar.
    /// </summary>
    private void CreateBar(ItemTypeEnhanceElement ele) {
        var race = GlobalResources.GLOBAL_RESOURCES.monsterRaceData.find((byte)ele.type);
        if (race != null) {
            m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) => {
                bar.transform.localScale = new Vector3(0.8f, 1f, 1f);
                bar.NameText = race.name;
                bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = ele;
                // Prefixing the element id makes each bar object's name distinct, e.g. id 5 gives
                // "5:" followed by the old name.
                bar.gameObject.name = ele.id.ToString() + ":" + bar.gameObject.name;
            }, (list) => {
                m_BarList.AddRange(list.ToArray());
            }, 1, NameBar.ResPath, this);
        }
    }

    private void CreateNullBar() {
        m_ScrollBarPanel.CreateAndSetBar<NameBar>((bar, idx) => {
            bar.transform.localScale = new Vector3(0.8f, 1f, 1f);
            bar.NameText = StringTable.GetStringTable(StringTable.TableData.STRING_1141);
            bar.gameObject.AddComponent<EquipTypeEnhanceTypeSelectBar>().ItemTypeEnhanceElement = null;
            bar.gameObject.name = "0:" + bar.gameObject.name;
        }, (list) => {
            m_BarList.AddRange(list.ToArray());
        },1, NameBar.ResPath, this);
    }

	/// <summary>
	/// All bars go back to normal colour first, so only one bar looks selected at a time.
	/// </summary>
	private void ClickBar(NameBar typeBar){
		if (typeBar == null) {
			return;
		}
		foreach (var bar in m_BarList){
			bar.ChangeNormalColor();
		}
		typeBar.ChangeSelectColor();

        var selectBar = typeBar.gameObject.GetComponent<EquipTypeEnhanceTypeSelectBar>();
        var typeEnhanceEle = selectBar.ItemTypeEnhanceElement;
		string descText = string.Empty;
		string countText = string.Empty;
        bool hasMaterial = EquipTypeEnhanceManager.inst.GetCostItemString(typeEnhanceEle, ref descText, ref countText);
        m_matDispPanel.CountLabel.text = countText;
        m_matDispPanel.DescText = descText;

        m_selectTypeEnhanceEle = typeEnhanceEle;
        m_rightTitleLabel.text = string.Format(StringTable.GetStringTable(StringTable.TableData.STRING_18065), typeBar.NameText);
        m_costMoneyLabel.text = EquipTypeEnhanceManager.inst.GetCostMoneyString();
        m_enhanceEnable = hasMaterial && EquipTypeEnhanceManager.inst.isEnableCostMoney();
       

        // The OK button's state depends only on whether a type is chosen, not on affordability;
        // shortages are reported when OK is pressed.
        bool on = typeEnhanceEle != null;
        Color32 color = on ? ON_BUTTON_COLOR : OFF_BUTTON_COLOR;
        m_okButton.GetComponent<Collider>().enabled = on;
        m_okButton.defaultColor = color;
        m_okButtonBack.color = color;
        m_okButtonLabel.color = color;
    }

	private void ClickOK()
    {
        if (m_enhanceEnable) {
            ChangeEnhanceTypeConfirmWindow();
        }else {
            // The panel hides while the message window is open and reactivates when that window is
            // dismissed.
            this.gameObject.SetActive(false);
            OkWindowExec.Create((bool _ret) =>
            {
                this.gameObject.SetActive(true);
            }, StringTable.GetStringTable(StringTable.TableData.STRING_18061), StringTable.GetStringTable(StringTable.TableData.STRING_18066));
        }
    }

    private void WindowClose()
    {
		EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.EquipItemSelect);
    }

    /// <summary>
    /// The callback runs before the state change, so the manager already holds the chosen element
    /// when the confirm menu starts.
    /// </summary>
    private void ChangeEnhanceTypeConfirmWindow()
    {
        m_Result(m_selectTypeEnhanceEle);
        EquipTypeEnhanceManager.inst.ChangeState(EquipTypeEnhanceManager.State.Confirm);
    }

    public override void OnChildClick (GameObject component) {
        StartCoroutine (OnClickTask (component));
    }

    /// <summary>
    /// A button name match and a NameBar check both run, so a clicked type bar reaches ClickBar
    /// whatever its object name.
    /// </summary>
    private IEnumerator OnClickTask(GameObject component) {

        switch (component.name) {
            case "CloseButton":
                WindowClose();
                break;

            case "OKButton":
                ClickOK();
                break;
        }

		var bar = component.GetComponent<NameBar>();
		if (bar != null) {
			ClickBar(bar);
		}
        yield break;
    }

    public override void OnBackKey()
    {
        if (m_backEventSkip)
        {
            return;
        }

        WindowClose();
    }

	/// <summary>
	/// Focus order: type bars top to bottom, then the material panel's items, then close, then OK.
	/// </summary>
	public GameObject[] GetFocusObjList () {
		List<GameObject> warpObjs = new List<GameObject>();
		foreach (var bar in m_BarList) {
			warpObjs.Add(bar.gameObject);
		}
		warpObjs.AddRange(m_matDispPanel.GetFocusObjList());
		warpObjs.Add(m_closeButtonLabel.transform.parent.gameObject);
        warpObjs.Add(m_okButtonLabel.transform.parent.gameObject);

        return warpObjs.ToArray();
	}

	private void SetFocus () {
		m_FocusCom = UIFocusableComponent.CreateAndSetFocus (GetFocusObjList(),  UIFocusableComponent.OperationMode.DIRECT_SELECT, this.gameObject);
        // Submitting on a real type bar jumps focus to the OK button; on the "none" bar focus
        // stays where it is.
        m_FocusCom.onSubmitKeyAction = (GameObject submitted) => {
            if (submitted != null) {
                var select_bar = submitted.GetComponent<EquipTypeEnhanceTypeSelectBar>();
                if (select_bar != null && select_bar.ItemTypeEnhanceElement != null) {
                    m_FocusCom.SelectObject(m_okButtonLabel.transform.parent.gameObject, false);
                }
            }
        };
	}
}
