/*
 * The guild garage screen: its deposit and drawer sides (garageDeposit / garageDrawer), the
 * equipment values the item texts compare with, the window that asks how many of an item to
 * move (InputWindowMove), and short messages. AllDelete closes the screen. m_inst is the open
 * screen.
 */
using UnityEngine;

public class GuildGarageManager : MonoBehaviour
{
    public static GuildGarageManager m_inst;

    public GuildGarageDepositExec garageDeposit;
    public GuildGarageDrawerExec garageDrawer;
    public ItemBagUIManager.EquipStatus m_equipStatus;
    public EquipElementData[] m_equipElementData;

    /// <summary>What the count window is asked about: direction, item, its detail and effect texts.</summary>
    public GuildGarageInputExec.GarageKind inputKind;
    public ItemInfo inputItem;
    public string inputDetail;
    public string inputEffect;

    GameObject m_InputWindow;

    void Awake()
    {
        m_inst = this;
        garageDeposit = GetComponentInChildren<GuildGarageDepositExec>(true);
        garageDrawer = GetComponentInChildren<GuildGarageDrawerExec>(true);
    }

    void OnDestroy()
    {
        if (m_inst == this)
        {
            m_inst = null;
        }
    }

    /// <summary>Asks how many of item to move in or out (kind), showing its detail and effect.</summary>
    public void InputWindowMove(GuildGarageInputExec.GarageKind kind, ItemInfo item, string detail, string effect)
    {
        if (m_InputWindow != null)
        {
            Destroy(m_InputWindow);
        }
        inputKind = kind;
        inputItem = item;
        inputDetail = detail;
        inputEffect = effect;
        m_InputWindow = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/GuildWindow/GuildGarageInputWindow");
    }

    public void MessageCreate(string message)
    {
        OkWindowExec.Create(null, string.Empty, message);
    }

    public void AllDelete()
    {
        if (m_InputWindow != null)
        {
            Destroy(m_InputWindow);
        }
        Destroy(gameObject);
    }
}
