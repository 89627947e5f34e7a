/*
 * The crystal case screen: a storage for crystals beside the bag, opened from the case select menu
 * either for an NPC (CreateNPC) or from the menu (CreateMainMenu). It lists the case
 * ("ui/CrystalCase/CrystalCaseMainMenu") and closes with its window. CostItemInfo is an item and
 * amount a case action costs.
 */
using UnityEngine;

public class CrystalCaseManager : MonoBehaviour
{
    public class CostItemInfo
    {
        public int item_no;
        public int amount;
    }

    /// <summary>NPC the case was opened at (0: opened from the menu).</summary>
    public int npcNo { get; private set; }

    GameObject m_Window;

    static CrystalCaseManager Create(int npcNo)
    {
        CrystalCaseManager manager = new GameObject("CrystalCaseManager").AddComponent<CrystalCaseManager>();
        manager.npcNo = npcNo;
        manager.m_Window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/CrystalCase/CrystalCaseMainMenu");
        return manager;
    }

    public static CrystalCaseManager CreateNPC(int npcNo)
    {
        return Create(npcNo);
    }

    public static CrystalCaseManager CreateMainMenu()
    {
        return Create(0);
    }

    void Update()
    {
        if (m_Window == null)
        {
            Destroy(gameObject);
        }
    }
}
