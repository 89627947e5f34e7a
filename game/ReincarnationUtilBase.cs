/*
 * Reincarnation limits from the constant table: how often a character can be reborn at most
 * (REINCARNATION_COUNT_MAX) and the highest level reachable then: the level cap (PLAYER_LEVEL_MAX)
 * raised by REINCARNATION_LEVEL_UP for each rebirth.
 */
public class ReincarnationUtilBase
{
    protected static int ConstValue(string name)
    {
        ConstElement element = GlobalResources.GLOBAL_RESOURCES.constData.Find(name);
        int value;
        return element != null && element.value != null && element.value.Length > 0 && int.TryParse(element.value[0], out value) ? value : 0;
    }

    public static int GetReincarnationCountMax()
    {
        return ConstValue("REINCARNATION_COUNT_MAX");
    }

    public static int GetMaxLevelFromReinCountMax()
    {
        return ConstValue("PLAYER_LEVEL_MAX") + GetReincarnationCountMax() * ConstValue("REINCARNATION_LEVEL_UP");
    }
}
