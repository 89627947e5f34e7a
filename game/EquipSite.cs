/// <summary>
/// An equipment site. Its value is the site's place in the equipment list (EquipListResponsePacket.inEquipItemList:
/// right hand, left hand, head, tops, bottoms, accessories 1-4); the names that parts of the game give one site
/// are that one value.
/// </summary>
public enum EquipSite
{
    RightHand,
    LeftHand,
    Head,
    Tops,
    Bottoms,
    Accessory1,
    Accessory2,
    Accessory3,
    Accessory4,
    BODY_DECO,
    CHARM,
    HEAD_DECO,
    WEAPON = RightHand,
    WEAPON_RIGHT = RightHand,
    ARMOSR_SHIELD = LeftHand,
    HEAD = Head,
    UPPER = Tops,
    CLOTHES = Tops,
    LOWER = Bottoms,
    ACCESORY_1 = Accessory1,
    ACCESORY_2 = Accessory2,
    ACCESORY_3 = Accessory3,
    ACCESORY_4 = Accessory4,
    Accessory_3 = Accessory1,
    Accessory_4 = Accessory2,
    Accessory_5 = Accessory3,
    Accessory_6 = Accessory4,
}
