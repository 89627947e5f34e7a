/*
 * The element case screen: a storage for elements beside the bag, opened from the case select menu
 * either for an NPC (CreateNPC) or from the menu (CreateMainMenu). It lists the case
 * ("ui/ElementCase/ElementCaseMainMenu") and closes with its window. CostItemInfo is an item and
 * amount a case action costs.
 */
using UnityEngine;

public class ElementCaseManager : MonoBehaviour
{
    public class CostItemInfo
    {
        public int item_no;
        public int amount;
    }

    /// <summary>NPC the case was opened at (0: opened from the menu).</summary>
    public int npcNo { get; private set; }

    GameObject m_Window;

    static ElementCaseManager Create(int npcNo)
    {
        ElementCaseManager manager = new GameObject("ElementCaseManager").AddComponent<ElementCaseManager>();
        manager.npcNo = npcNo;
        manager.m_Window = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, "ui/ElementCase/ElementCaseMainMenu");
        return manager;
    }

    public static ElementCaseManager CreateNPC(int npcNo)
    {
        return Create(npcNo);
    }

    public static ElementCaseManager CreateMainMenu()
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
