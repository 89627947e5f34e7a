/// <summary>
/// Defines the payloads a shortcut slot can hold. Each subclass sets kind in its constructor and
/// overrides shortCutClassType to name itself as ITEM, SKILL, EMOTION or SPECIAL, while the base
/// returns NONE, so code holding a ShortcutData can pick the subclass to cast to. kind and the
/// class type are separate values: SpecialShortcutData, for instance, picks its kind from the skill
/// item's trigger.
/// </summary>
public class ShortcutData
{
    public ShortcutKind kind;       //ショートカットの種類格納場所

    //ショートカットクラスの入っているクラスの種類返してください
    public virtual ShortCutDataType shortCutClassType
    {
        get
        {
            return ShortCutDataType.NONE;
        }
    }
}

public class ItemShortcutData : ShortcutData
{
    /// <summary>
    /// Comes from the constructor argument or is copied from itemInfo.
    /// </summary>
    public long itemUniqueID;                               // アイテムのユニークID
    public ItemInfo itemInfo;                               // アイテムのサーバから配布された情報
    public float coolStartTime;                             // クールタイム開始時刻.
    public float coolEndTime;                               // クールタイム終了時刻.
    
    /// <summary>
    /// itemInfo stays null with this constructor.
    /// </summary>
    public ItemShortcutData(long uniqueID)
    {
        this.kind = ShortcutKind.Item;
        this.itemUniqueID = uniqueID;
    }

    public ItemShortcutData(ItemInfo info)
    {
        this.kind = ShortcutKind.Item;
        this.itemInfo = info;
        // A null info leaves itemUniqueID at 0.
        if (this.itemInfo != null)
        {
            this.itemUniqueID = this.itemInfo.m_itemUniqueID;
        }
    }

    //ショートカットクラスの入っているクラスの種類返します
    public override ShortCutDataType shortCutClassType
    {
        get
        {
            return ShortCutDataType.ITEM;
        }
    }
}

public class SkillShortcutData : ShortcutData
{
    public SkillInstance skill;                             //スキルの情報格納場所
    public SkillInfo skillInfo;                             //スキルの情報格納場所

    /// <summary>
    /// Set together with the bags and time by UsedWeaponCheckEqlistInfo, and cleared together by
    /// ResetUsedWeaponCheckEqlistInfo.
    /// </summary>
    public EquipListResponsePacket eqListPacket;            //通常搭載の装備を見えるようにしておく 
    public InventoryListResponsePacket.Bag[] eqListbags;    //通常搭載の装備を見えるようにしておく 
    public float eqPacketUseTime; //パケット受け取った時間

    /// <summary>
    /// Stored as given by ForceNotUseSkill and zero after ResetForceNotUseSkill; nothing in this
    /// class counts it down.
    /// </summary>
    public float forceNotUseSkillTime; //スキルを強制的に使われないようにする時間をカウントダウン

    public SkillShortcutData(SkillInstance in_skill)
    {
        this.kind = ShortcutKind.Skill;
        this.skill = in_skill;
    }
    public SkillShortcutData(SkillInstance in_skill, SkillInfo info)
    {
        this.kind = ShortcutKind.Skill;
        this.skill = in_skill;
        this.skillInfo = info;
    }

    //for geostone
    public SkillShortcutData(int skill_item_id)
    {
        // The skill item is looked up first and the skill is found through its
        // charge0_normal_skill_id; both lookups must succeed, since their fields are read
        // directly.
        var skill_item_element = GlobalResources.GLOBAL_RESOURCES.skillItemData.find(skill_item_id);
        var skill_element = GlobalResources.GLOBAL_RESOURCES.skillData.find(skill_item_element.charge0_normal_skill_id);
        this.kind = ShortcutKind.Skill;
        this.skill = new SkillInstance(skill_item_element);
        // The name, level limit and icon come from the skill item and the skill point cost from
        // the skill; skillNo and skillItemNo are filled in afterwards.
        skillInfo = new SkillInfo(skill_item_element.japanese_name, skill_item_element.limitLv, skill_element.consume_skill_point, skill_item_element.icon_texture_name);
        skillInfo.skillNo = skill_element.skill_no;
        skillInfo.skillItemNo = skill_item_element.skill_item_no;
    }

    //ショートカットクラスの入っているクラスの種類返します
    public override ShortCutDataType shortCutClassType
    {
        get
        {
            return ShortCutDataType.SKILL;
        }
    }

    public void UsedWeaponCheckEqlistInfo(EquipListResponsePacket eqListPacket, InventoryListResponsePacket.Bag[] eqListbags, float eqPacketUseTime)
    {
        this.eqListPacket = eqListPacket;
        this.eqListbags = eqListbags;
        this.eqPacketUseTime = eqPacketUseTime;
    }

    public void ResetUsedWeaponCheckEqlistInfo()
    {
        eqListPacket = null;
        eqListbags = null;
        eqPacketUseTime = 0;
    }

    public void ForceNotUseSkill(float forceNotUseSkillTime)
    {
        this.forceNotUseSkillTime = forceNotUseSkillTime;
    }

    public void ResetForceNotUseSkill()
    {
        forceNotUseSkillTime = 0;
    }
}

public class EmotionShortcutData : ShortcutData
{
    public EmotionElement emotionEle;       //エモーション所有場所

    public EmotionShortcutData(EmotionElement in_emotionEle)
    {
        kind = ShortcutKind.Emotion;
        emotionEle = in_emotionEle;
    }

    //ショートカットクラスの入っているクラスの種類返します
    public override ShortCutDataType shortCutClassType
    {
        get
        {
            return ShortCutDataType.EMOTION;
        }
    }
}

public class SpecialShortcutData : ShortcutData
{
    public SkillItemElement ele;

    public SpecialShortcutData(SkillItemElement in_ele)
    {
        ele = in_ele;

        // A null element still gets a kind, Non, and ele stays null.
        if (ele == null)
        {
            kind = ShortcutKind.Non;
            return;
        }

        // Example: trigger 8 gives Jump, and any value not listed, such as 10, gives Non.
        switch (ele.trigger)
        {
            case 7:
                kind = ShortcutKind.Attack;
                break;

            case 8:
                kind = ShortcutKind.Jump;
                break;

            case 9:
                kind = ShortcutKind.Step;
                break;

            case 11:
                kind = ShortcutKind.SkillBoost;
                break;

            default:
                kind = ShortcutKind.Non;
                break;
        }
    }

    //ショートカットクラスの入っているクラスの種類返します
    public override ShortCutDataType shortCutClassType
    {
        get
        {
            return ShortCutDataType.SPECIAL;
        }
    }

}
