/*
 * The recycle point screen's shared switches, set from its top menu before a sub menu opens:
 * whether item details are shown, whether counts are chosen per item, and whether upgraded items
 * are listed. The open screen is instance.
 */
using UnityEngine;

public class RecyclePointManager : MonoBehaviour
{
    public static RecyclePointManager instance;

    public bool checkDispDetail;
    public bool checkSelectNum;
    public bool checkDispUpgradeItem;

    void Awake()
    {
        instance = this;
    }
}
