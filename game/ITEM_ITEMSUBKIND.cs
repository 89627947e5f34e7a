public static class ITEM_ITEMSUBKIND
{
    /// <summary>Items that recover the defense stamina (0 is every plain item's subkind).</summary>
    public const int DEFENSE_RECOVER = 50;
    /// <summary>Items whose use changes the character's gender (ChangeGenderController).</summary>
    public const int GENDER_CHANGE = 51;
    /// <summary>Materials of the element upgrade (ElementUpgradeWindow); generalValue1 is what they add.</summary>
    public const int ELEMENT_UPGRADE = 52;
}
