using System;
using System.Collections.Generic;
using System.Linq;

public class ItemElement : ItemElementBase
{
    /// <summary>The jobs that may wear the item (empty: every job).</summary>
    public int[] equip_jobs = new int[0];
    /// <summary>The element the item is fixed to (0: none).</summary>
    public int fix_element_no;

    /// <summary>Whether the job, or a job it grew from, may wear the item.</summary>
    public bool CheckEquipJobAllTree(int jobNo)
    {
        if (equip_jobs == null || equip_jobs.Length == 0) return true;
        if (Array.IndexOf(equip_jobs, jobNo) >= 0) return true;
        var job = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(jobNo);
        for (int depth = 0; job != null && job.formerJobId != 0 && depth < 16; depth++)
        {
            if (Array.IndexOf(equip_jobs, job.formerJobId) >= 0) return true;
            job = GlobalResources.GLOBAL_RESOURCES.jobData.FindByJobID(job.formerJobId);
        }
        return false;
    }
    public ItemElementFixEquipElement GetElementFixEquipElement()
    {
        return IsElementFixEquip() ? new ItemElementFixEquipElement { element_no = fix_element_no } : null;
    }
    public string GetFixElementIconPath()
    {
        return IsElementFixEquip() ? GetElementFixEquipElement().GetElementIconPath() : string.Empty;
    }
    public bool IsDigialCurrencyCoin;
    public bool IsElementFixEquip() { return fix_element_no != 0; }
    public bool IsRareDrop;
    public int ItemSubKindId;
    /// <summary>The item's name as a bar shows it (the item table gives it no colour of its own).</summary>
    public string JpNameWithColor { get { return jpName; } }
    public float cooltime;
    public int cost;
    public int def;
    public bool dualEquip;
    public int equipLv;
    public bool fixing_owner_flg;
    public int gender;
    public int generalValue1;
    public string iconPath;
    public bool isAccessory;
    public bool isArmor;
    public bool isArmorCategory;
    public bool isAstra;
    public bool isAvatarArmor;
    public bool isAvatarWeapon;
    public bool isBottom;
    public bool isCompositeALL;
    public bool isCompositeArmor;
    public bool isCompositeHT;
    public bool isCompositeHTU;
    public bool isCompositeTU;
    public int isDeposit;
    public bool isEmotion;
    public bool isEnhanceStoneItem;
    public bool isEquipItem;
    public bool isEquipUniqueInfo;
    public bool isFaceDisp;
    public bool isFurniture;
    public bool isGpExcahngeItem;
    public byte isHairDisp;
    public bool isHairWigDisp;
    public bool isHead;
    public bool isJewel;
    public bool isPet;
    public bool isPrev;
    public bool isRandomStatusItem;
    public bool isRecycle;
    public int isSale;
    public bool isSellItem;
    public bool isShield;
    public int isShortCut;
    public bool isTop;
    public int isTrade;
    public bool isTradeMaster;
    public bool isTwoHandWeapon;
    public bool isVoice;
    public bool isWeapon;
    public bool isWeaponCategory;
    public byte itemKind;
    public int itemLv;
    public int itemNo;
    public byte itemsubKind;
    public string jpDescription;
    public string jpName;
    public int magdef;
    public int maxATK;
    public int maxMATK;
    public int maxStack;
    public int max_atk;
    public int max_magatk;
    public int minATK;
    public int minMATK;
    public int min_atk;
    public int min_magatk;
    public int modelGroupID;
    public int paymentValue;
    public int rare;
    public int sellPrice;
    public int slot_cap;
    public int upgExp;
    public int upgMaxLv;
    public short weight;
    /// <summary>Slots of the equipment list (EquipListResponsePacket.inEquipItemList) that upgrades read.</summary>
    public enum ClothingPosition
    {
        WEAPON = 0,
        LHAND = 1,
        HEAD = 2,
        BODY = 3,
        BOOTS = 4
    }
    /// <summary>The itemsubKind of clothing: where it is worn.</summary>
    public enum ClothingSubKind
    {
        HEAD = 1,
        BODY = 2,
        BOOTS = 3,
        ACCESSORY = 4
    }
    /// <summary>Kinds of the item table (itemKind).</summary>
    public enum ITEM_KIND
    {
        KIND_CLOTHING = 3,
        KIND_WEAPON = 2
    }
    public static class ItemID
    {
        public const int WEAPON = 0;
    }
    public static class ItemMaterialKind
    {
        public const int KIND_INGOT = 0;
        public const int KIND_WOOD = 1;
    }
    public enum ItemsubKind
    {
        ARMOR_ACCESSORIES,
        ARMOR_ATTIRE,
        ARMOR_AVATAR,
        ARMOR_SHOES
    }
    public enum RARITY
    {
        RARE_EPIC
    }
    /// <summary>Path of the item's model for a sex (0 male, 1 female): the models are kept per model group.</summary>
    public string GetModelPath(int sexNo)
    {
        return "model/item/" + modelGroupID + (sexNo == 0 ? "_m" : "_f");
    }
}
