/*
 * Draws one inventory row. SetBag looks up the item's data and fills in the count, icon, lock and
 * extra info, and SetWeaponInfo or SetArmorInfo then add the name, parameter text and element
 * icon. A bag with no matching item data, or a call to SetOffMode, turns the row into a
 * placeholder that cannot be clicked. Clicks are forwarded with the bag to a receiver registered
 * by SetEventReceiver, and BackColorCheck or ChangeColor switch the selected frame. A timed glow
 * comes from an asynchronous element-upgrade lookup and is removed by Update once its time runs
 * out. Because SetBag resets the equip flag, call it before IsEquip and the info calls.
 */
using UnityEngine;

////////////////////////////////////////////////////////////////
//	アイテム情報のバー
////////////////////////////////////////////////////////////////

public class ItemInfoBar : MonoBehaviour
{
    [SerializeField]
    UILabel m_ItemNameLabel;
    [SerializeField]
    UILabel m_ItemNumLabel;
    [SerializeField]
    UILabel m_ItemEffectLabel;
    [SerializeField]
    UILabel m_EquipMark;
    [SerializeField]
    UISprite m_KeyIcon;
    [SerializeField]
    UISprite m_ElementIcon;
    [SerializeField]
    UISlicedSprite m_Background;
    [SerializeField]
    UIGrid m_RankRoot;
    [SerializeField]
    UILabel m_SlashLabel;
    [SerializeField]
    UILabel m_labelForwardCenter;      // 行けない場合は中央に文字を表示
    [SerializeField]
    GameObject m_ItemIconRoot;
    ItemIcon m_ItemIcon;

    /// <summary>
    /// Target and method name for the click SendMessage. Both stay unset until SetEventReceiver,
    /// and OnClick does nothing while the receiver is null.
    /// </summary>
    GameObject m_EventReceiver = null;
    string m_CallMethodName;

    InventoryListResponsePacket.Bag m_Bag;
    UIPanel m_ParentPanel = null;
    Transform m_ParentTr = null;
    float m_WindowHalfSize; // 親のビューウィンドウのサイズを指定
    readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    readonly string SELECT_SPRITE = "windowFrameWhite";
    readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    /// <summary>
    /// The selected tint is green with alpha 80 of 255, so the white frame sprite partly shows
    /// through. The unselected colour is opaque white, so the black frame sprite keeps its own
    /// colours.
    /// </summary>
    readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    /// <summary>
    /// Glow object owned by this bar. SetBag destroys it, and so does Update once
    /// m_BuffRemainingTime is zero or below.
    /// </summary>
    GameObject m_BuffEffectObj;
    int m_BuffEffectLayer;
    /// <summary>
    /// Seconds left on the glow, counted down every frame in Update.
    /// </summary>
    float m_BuffRemainingTime;
    ItemElement m_Element;
    bool m_IsEquip;
    bool m_IsOffMode = false;
    Vector3 m_DefNameLabelPos;
    protected ItemBarCommonParts CommonParts;

    public float WindowHalfSize
    {
        set
        {
            m_WindowHalfSize = value;
        }
    }
    public InventoryListResponsePacket.Bag Bag
    {
        get
        {
            return m_Bag;
        }
    }
    public bool IsEquip { set { m_IsEquip = value; } }
    public ItemElement Element
    {
        get { return m_Element; }
        set { m_Element = value; }
    }
    public bool IsOffMode { get { return m_IsOffMode; } }
    public int BuffEffectLayer { set { m_BuffEffectLayer = value; } }

    /// <summary>
    /// Moves and re-pivots the name label. DefNameLabelSetting undoes this with a TopLeft pivot and
    /// the position captured in Awake.
    /// </summary>
    public void NameLabelSetting(Vector3 pos, UIWidget.Pivot piv)
    {
        m_ItemNameLabel.pivot = piv;
        m_ItemNameLabel.transform.localPosition = pos;
    }
    public void DefNameLabelSetting()
    {
        m_ItemNameLabel.pivot = UIWidget.Pivot.TopLeft;
        m_ItemNameLabel.transform.localPosition = m_DefNameLabelPos;
    }
    public void ItemIconOnOff(bool enable)
    {
        m_ItemIcon.SetIconEnable(enable);
    }

    /// <summary>
    /// Captures the name label's scene position before any NameLabelSetting call. It also makes the
    /// UI layer the glow layer until BuffEffectLayer overrides it, and builds the item icon under
    /// m_ItemIconRoot, which every later icon call relies on.
    /// </summary>
    void Awake()
    {
        CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);

        m_ElementIcon.enabled = false;

        if (m_labelForwardCenter != null)
        {
            m_labelForwardCenter.enabled = false;
        }

        m_IsEquip = false;

        m_DefNameLabelPos = m_ItemNameLabel.transform.localPosition;
        m_BuffEffectLayer = AvabelLayerMask.inst.UI;
        m_ItemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
    }

    void Start()
    {
        // The bar must sit two levels below a UIPanel. Otherwise GetComponent returns null there,
        // and the parent.parent access throws if the bar has no grandparent.
        m_ParentTr = transform.parent;
        m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
    }

    void Update()
    {
        // Empty rows, whose unique number is 0 or less, and off-mode rows do not run the glow
        // timer.
        if (m_Bag.itemUniqueNo <= 0 || m_IsOffMode)
        {
            return;
        }

        // Example: with 1.5 seconds left and 0.02 second frames, about 75 frames pass before the
        // value reaches 0 or below. The next frame then destroys the glow.
        if (m_BuffRemainingTime > 0)
        {
            m_BuffRemainingTime -= Time.deltaTime;
        }
        else
        {
            if (m_BuffEffectObj != null)
            {
                DestroyImmediate(m_BuffEffectObj);
            }
        }
    }

    //Event用 外部から呼ばれるメソッド
    ////////////////////////////////////////////////////////////////
    /// <summary>
    /// ボタンがクリックされ、SendMessageした時のレシーバ登録
    /// </summary>
    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        m_CallMethodName = in_methodName;
    }

    public void SetLabel(string in_name, string in_effect = "")
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    /// <summary>
    /// Turns the row into a placeholder that cannot be clicked: fixed name text, empty effect text,
    /// collider off, empty icon and every optional marker hidden. Only SetBag brings the row back,
    /// since it clears m_IsOffMode and re-enables the collider.
    /// </summary>
    public void SetOffMode()
    {
        m_IsOffMode = true;
        SetLabel(StringTable.GetStringTable((StringTable.TableData)206), string.Empty);
        this.gameObject.GetComponent<Collider>().enabled = false;
        m_ItemIcon.NonItemState();
        CommonParts.Reset();
        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = false;
        }
        if (m_EquipMark != null)
        {
            m_EquipMark.enabled = false;
        }
        if (m_KeyIcon != null)
        {
            m_KeyIcon.enabled = false;
        }
        if (m_ElementIcon != null)
        {
            m_ElementIcon.enabled = false;
        }
        if (m_labelForwardCenter != null)
        {
            m_labelForwardCenter.enabled = false;
        }
    }

    /// <summary>
    /// Greys every text and icon and shows the reason in cyan in the centre. Unlike SetOffMode, it
    /// leaves the collider on. m_labelForwardCenter, m_SlashLabel and the name and effect labels
    /// must be assigned, because they are used without null checks.
    /// </summary>
    public void DisableSelect(string reason)
    {
        m_labelForwardCenter.enabled = true;
        m_labelForwardCenter.text = reason;
        m_labelForwardCenter.color = Color.cyan;
        Color dark = Color.gray;
        if (m_ItemNumLabel != null) m_ItemNumLabel.color = dark;
        if (m_KeyIcon != null) m_KeyIcon.color = dark;
        if (m_ElementIcon != null) m_ElementIcon.color = dark;
        if (m_EquipMark != null) m_EquipMark.color = dark;

        m_ItemNameLabel.color = dark;
        m_SlashLabel.color = dark;
        m_ItemEffectLabel.color = dark;
        CommonParts.ChangeColor(dark);
    }

    /// <summary>
    /// Reverses DisableSelect: it hides the centre label and sets every text and icon back to
    /// white.
    /// </summary>
    public void EnableSelect()
    {
        m_labelForwardCenter.enabled = false;
        Color white = Color.white;
        if (m_ItemNumLabel != null) m_ItemNumLabel.color = white;
        if (m_KeyIcon != null) m_KeyIcon.color = white;
        if (m_ElementIcon != null) m_ElementIcon.color = white;
        if (m_EquipMark != null) m_EquipMark.color = white;

        m_ItemNameLabel.color = white;
        m_SlashLabel.color = white;
        m_ItemEffectLabel.color = white;
        CommonParts.ChangeColor(white);
    }

    /// <summary>
    /// アイテム情報をバーに登録
    /// </summary>
    public void SetBag(InventoryListResponsePacket.Bag in_Bag)
    {
        // Clears everything a previous bag may have left: off mode, the centre label, the element
        // icon, a disabled collider, the equip flag and any running glow. A reused bar therefore
        // shows no stale state.
        m_IsOffMode = false;
        if (m_labelForwardCenter != null)
        {
            m_labelForwardCenter.enabled = false;
        }
        m_ElementIcon.enabled = false;
        this.gameObject.GetComponent<Collider>().enabled = true;
        m_IsEquip = false;

        m_BuffRemainingTime = 0;
        if (m_BuffEffectObj != null)
        {
            GameObject.DestroyImmediate(m_BuffEffectObj);
        }

        m_Bag = in_Bag;

        // Looks up the item data by item number. A null result means the row cannot be shown, so
        // it falls back to off mode, with the new bag still stored.
        m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_Bag.itemNo);

        if (m_Element == null)
        {
            SetOffMode();
            return;
        }

        if (m_ItemNumLabel != null)
        {
            m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = m_Bag.itemCount.ToString();
        }

        m_ItemIcon.SetItemInfo(m_Element);

        if (m_KeyIcon != null)
        {
            // The lock icon follows the bag's locked flag.
            m_KeyIcon.enabled = m_Bag.locked;
        }

        CommonParts.SetInfoEx(in_Bag);
    }
    /// <summary>
    /// Sets the name, parameter text and element icon for a weapon. An empty ElementIconPath hides
    /// the icon, and no glow is requested here.
    /// </summary>
    public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon)
    {
        SetLabel(weapon.name, weapon.param);
        if (weapon.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = weapon.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        CommonParts.SetInfoEx(weapon);
    }

    /// <summary>
    /// Same as the one-argument form, but when isEffCreate is set and the bag manager exists, it
    /// asks for the weapon's element upgrade. On a true result the callback stores the duration,
    /// and EffectCreate builds the glow.
    /// </summary>
    public void SetWeaponInfo(CommonUtilBase.WeaponUniqueInfos weapon, bool isEffCreate)
    {
        SetLabel(weapon.name, weapon.param);
        if (weapon.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = weapon.ElementIconPath;

            if (isEffCreate && ItemBagUIManager.m_inst != null)
            {
                ItemBagUIManager.m_inst.GetElementUpgradeType(weapon.uid, (res, type, time) =>
                {
                    if (res == true)
                    {
                        m_BuffRemainingTime = time;
                        EffectCreate(type);
                    }
                });
            }
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        CommonParts.SetInfoEx(weapon);
    }

    /// <summary>
    /// Armor counterpart of SetWeaponInfo, using the cloth's name, parameter text and element icon.
    /// </summary>
    public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth)
    {
        SetLabel(cloth.name, cloth.param);
        if (cloth.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = cloth.ElementIconPath;
        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        CommonParts.SetInfoEx(cloth);
    }

    /// <summary>
    /// Armor version of the glow request, asking for the upgrade by the cloth's uid.
    /// </summary>
    public void SetArmorInfo(CommonUtilBase.ClothUniqueInfos cloth, bool isEffCreate)
    {
        SetLabel(cloth.name, cloth.param);
        if (cloth.ElementIconPath != string.Empty)
        {
            m_ElementIcon.enabled = true;
            m_ElementIcon.spriteName = cloth.ElementIconPath;

            if (isEffCreate && ItemBagUIManager.m_inst != null)
            {
                ItemBagUIManager.m_inst.GetElementUpgradeType(cloth.uid, (res, type, time) =>
                {
                    if (res == true)
                    {
                        m_BuffRemainingTime = time;
                        EffectCreate(type);
                    }
                });
            }

        }
        else
        {
            m_ElementIcon.enabled = false;
        }
        CommonParts.SetInfoEx(cloth);
    }
    ////////////////////////////////////////////////////////////////

    void OnClick()
    {
        // Off-mode rows never report clicks, even if the collider gets turned on elsewhere. The
        // stored bag is the message argument, and no error is raised when the receiver lacks the
        // method.
        if (m_EventReceiver == null || m_CallMethodName == string.Empty || m_IsOffMode)
        {
            return;
        }
        m_EventReceiver.SendMessage(m_CallMethodName, m_Bag, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Marks the row selected when its bag's unique number equals in_uniqueID. The sprite and
    /// colour are written only when the sprite name differs, and empty rows are left untouched.
    /// Example: for rows holding 101 and 102 with in_uniqueID 102, the second row gets the white
    /// frame and green tint, and the first gets the black frame.
    /// </summary>
    public void BackColorCheck(long in_uniqueID)
    {
        if (m_Bag.itemUniqueNo <= 0)
        {
            return;
        }

        if (m_Bag.itemUniqueNo == in_uniqueID)
        {
            if (m_Background.spriteName != SELECT_SPRITE)
            {
                m_Background.spriteName = SELECT_SPRITE;
                m_Background.color = SELECT_COLOR;
            }
        }
        else
        {
            if (m_Background.spriteName != NON_SELECT_SPRITE)
            {
                m_Background.spriteName = NON_SELECT_SPRITE;
                m_Background.color = NON_SELECT_COLOR;
            }
        }
    }

    /// <summary>
    /// Sets the frame every time, whatever the bag holds, unlike BackColorCheck.
    /// </summary>
    public void ChangeColor(bool isSelect)
    {
        if (isSelect)
        {

            m_Background.spriteName = SELECT_SPRITE;
            m_Background.color = SELECT_COLOR;
        }
        else
        {
            m_Background.spriteName = NON_SELECT_SPRITE;
            m_Background.color = NON_SELECT_COLOR;
        }
    }
    /// <summary>
    /// Does nothing when there is no mark label. When disabling, the old text and colours are kept
    /// for the next enable.
    /// </summary>
    public void SetEquipMark(bool in_enable, string in_mark, Color in_color, Color in_effectColor)
    {
        if (m_EquipMark == null)
        {
            return;
        }
        m_EquipMark.enabled = in_enable;

        if (in_enable == false)
        {
            return;
        }

        m_EquipMark.text = in_mark;
        m_EquipMark.color = in_color;
        m_EquipMark.effectColor = in_effectColor;
    }

    /// <summary>
    /// Only element types of 10 and above on equipped bars get a glow, and the ones digit picks the
    /// burst light. Example: type 13 with m_IsEquip true gives 3, while type 7 or an unequipped bar
    /// returns without building anything.
    /// </summary>
    void EffectCreate(ElementType type)
    {
        byte formerType = (byte)type;
        if (formerType < 10 || m_IsEquip == false)
        {
            return;
        }
        formerType %= 10;
        // The glow's size follows the icon: the sprite's local x scale times the icon root's local
        // x scale, e.g. 0.8 × 1.25 = 1.0.
        m_BuffEffectObj = EffectManager.GetBurstLightObject(formerType, m_ItemIcon.itemSpriteObj.transform.localScale.x * m_ItemIconRoot.transform.localScale.x);
        if (m_BuffEffectObj != null)
        {
            m_BuffEffectObj.transform.parent = this.transform;
            m_BuffEffectObj.transform.localPosition = m_ItemIconRoot.transform.localPosition;
            //親と同じ階層に持っていかないと描画が崩れる
            m_BuffEffectObj.layer = m_BuffEffectLayer;
            // Only direct children are moved to the layer; deeper descendants keep their own.
            for (int i = 0; i < m_BuffEffectObj.transform.childCount; i++)
            {
                m_BuffEffectObj.transform.GetChild(i).gameObject.layer = m_BuffEffectLayer;
            }
        }
    }
}
