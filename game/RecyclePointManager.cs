/*
 * The recycle point screen's shared switches, set from its top menu before a sub menu opens:
 * whether item details are shown, whether counts are chosen per item, and whether upgraded items
 * are listed (the convert menu hides them unless checkDispUpgradeItem).
 */
public class RecyclePointManager
{
    public static readonly RecyclePointManager instance = new RecyclePointManager();

    public bool checkDispDetail;
    public bool checkSelectNum;
    public bool checkDispUpgradeItem;
}
