/*
 * One row in the reward box list: it shows a catalog reward's name, amount, icon and rank parts,
 * or a no-item state. SetItem fills it, SetOffMode blanks it and disables its collider, and
 * OnClick sends the stored reward to the receiver and method set by SetEventReceiver.
 */
using UnityEngine;

public class ChallengeDungeonRewardBoxItemBar : MonoBehaviour
{
    [SerializeField] private UILabel m_ItemNameLabel;
    [SerializeField] private UILabel m_ItemNumLabel;
    [SerializeField] private UILabel m_ItemEffectLabel;
    [SerializeField] private UISlicedSprite m_Background;
    [SerializeField] private UIGrid m_RankRoot;
    [SerializeField] private UILabel m_SlashLabel;
    [SerializeField] private Transform m_itemIconRoot;

    private GameObject m_EventReceiver;
    private string m_CallMethodName;
    private UIPanel m_ParentPanel;
    private Transform m_ParentTr;
    private float m_WindowHalfSize;


    private CatalogItemInfo m_RewardItemInfo;

    private ItemElement m_Element;

    private bool m_IsOffMode = false;
    
    protected ItemBarCommonParts CommonParts;

    public float WindowHalfSize { set { m_WindowHalfSize = value; } }

    public ItemElement Element
    {
        get { return m_Element; }
        set { m_Element = value; }
    }

    public void NameLabelSetting(Vector3 pos, UIWidget.Pivot piv)
    {
        this.m_ItemNameLabel.pivot = piv;
        this.m_ItemNameLabel.transform.localPosition = pos;
    }

    private ItemIcon itemIcon;
    private void Awake()
    {
        // Builds the rank parts and the icon once; SetItem and SetOffMode reuse them.
        CommonParts.GetRankIcon(this.m_RankRoot, this.m_SlashLabel);
        this.itemIcon = ItemIcon.Create(m_itemIconRoot);
    }
    private void Start()
    {
        // Caches the parent and the grandparent's UIPanel once the row is placed in its grid.
        m_ParentTr = transform.parent;
        m_ParentPanel = m_ParentTr.parent.GetComponent<UIPanel>();
    }

    private void Update()
    {
        if (m_RewardItemInfo.item_no <= 0 || m_IsOffMode)
        {
            return;
        }
    }

    public void SetEventReceiver(GameObject in_receiver, string in_methodName)
    {
        m_EventReceiver = in_receiver;
        m_CallMethodName = in_methodName;
    }

    public void SetLabel(string in_name, string in_effect)
    {
        m_ItemNameLabel.text = in_name;
        m_ItemEffectLabel.text = in_effect;
    }

    /// <summary>
    /// Shows the no-item text, disables the collider so the row takes no taps, and clears the icon,
    /// rank parts and amount.
    /// </summary>
    public void SetOffMode()
    {
        this.m_IsOffMode = true;
        SetLabel(StringTable.GetStringTable(StringTable.TableData.EvolutionRewardNoItem), string.Empty);
        this.gameObject.GetComponent<Collider>().enabled = false;
        this.itemIcon.SetNonItemIcon();
        this.itemIcon.SetIconEnable(false);
        CommonParts.Reset();
        if(this.m_ItemNumLabel != null)
        {
            this.m_ItemNumLabel.enabled = false;
        }
    }
    /// <summary>
    /// Leaves off mode and looks up the element by item number; the amount label is updated only
    /// when one is assigned.
    /// </summary>
    public void SetItem(CatalogItemInfo in_item)
    {
        this.m_IsOffMode = false;
        m_RewardItemInfo = in_item;
        this.m_Element = GlobalResources.GLOBAL_RESOURCES.itemData.find(in_item.item_no);
        if (this.m_ItemNumLabel != null)
        {
            this.m_ItemNumLabel.enabled = true;
            m_ItemNumLabel.text = in_item.item_amount.ToString();
        }
        this.itemIcon.SetItemInfo(m_Element);
        this.itemIcon.SetIconEnable(true);
        CommonParts.SetInfoEx(in_item.ToFullItem(), 0);
    }

    /// <summary>
    /// Does nothing in off mode or without a receiver; otherwise it passes the stored
    /// CatalogItemInfo as the message argument, and a receiver without that method raises no error.
    /// </summary>
    private void OnClick()
    {
        // 呼び出しメソッドが設定されていない場合は、呼び出さない
        if (m_EventReceiver == null ||
            m_CallMethodName == string.Empty ||
            m_IsOffMode == true)
        {
            return;
        }
        // バーにタッチしたことを呼び出し元のクラスに通知する
        m_EventReceiver.SendMessage(m_CallMethodName, m_RewardItemInfo, SendMessageOptions.DontRequireReceiver);
    }
}
