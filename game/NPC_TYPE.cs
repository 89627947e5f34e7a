public static class NPC_TYPE
{
    // shops (ShopWindowManager, by the NPC's shopNoS), the shop box, the copper coin gacha, the warehouses
    public const int ITEM_SHOP = 1;
    public const int WEAPON_ARMOR_SHOP = 2;
    public const int SHOP_BOX = 3;
    public const int COPPER_COIN_GACHA = 4;
    public const int WAREHOUSE = 5;
    public const int GOLD_WAREHOUSE = 6;
    public const int SYVODEX = 7;
    /// <summary>A piece of furniture of a my room (shown to the room's owner only).</summary>
    public const int FURNITURE = 60;
    /// <summary>The my room keeper: the room entry menu (MyRoomEnter).</summary>
    public const int MY_ROOM = 61;
    /// <summary>The guild room's housing keeper: the housing window (GuildRoom).</summary>
    public const int GUILD_ROOM_HOUSING = 62;
    /// <summary>The guild farm's keeper: the field's plots (GuildRoomField).</summary>
    public const int GUILD_ROOM_FIELD = 63;
    /// <summary>The guild mine's keeper: the mining (GuildRoomMining).</summary>
    public const int GUILD_ROOM_MINING = 64;
    /// <summary>Raises equipment: the upgrade select menu (upgrade, evolution, arousal, element, type enhance).</summary>
    public const int EQUIP_UPGRADE = 10;
    /// <summary>Makes equipment from recipes of the NPC's shop (shopNoS).</summary>
    public const int EQUIP_CREATE = 11;
    /// <summary>Keeps crystals and element weapons in their cases.</summary>
    public const int CASE_SELECT = 12;
    /// <summary>Makes equipment in the renewal event: CreateWindowManager's event 1 adds the weapon custom and the
    /// avatar recycling (AvatarRecycleTopWindow) to the categories of the NPC's shop.</summary>
    public const int EQUIP_CREATE_EVENT = 14;
    /// <summary>Upgrades the worn equipment's element with the bag's upgrade material (ElementUpgradeWindow).</summary>
    public const int ELEMENT_UPGRADE = 13;
    /// <summary>The guild NPC: its menu (GuildNpcMenu: create or break up a guild, points, style, room).</summary>
    public const int GUILD = 20;
    /// <summary>The guild guardian keeper (GuildGuardianWindow).</summary>
    public const int GUILD_GUARDIAN = 21;
    /// <summary>The guide to the guild's dedicated maps (GuildDedicatedMapMenu of the NPC's shop).</summary>
    public const int GUILD_DEDICATED_MAP = 22;
    /// <summary>The keeper of the guild garage (GuildGarageManager: deposit and drawer).</summary>
    public const int GUILD_GARAGE = 23;
    /// <summary>Takes the bag's or the garage's items for guild points (GuildPointGetBag and its detail).</summary>
    public const int GUILD_POINT = 24;
    /// <summary>The job NPC (JobNPCJampManager leads novices to it): the job change and the job menu.</summary>
    public const int JOB = 8;
    /// <summary>The quest counter: takes and reports the quests of its genres (shopNoS) (QuestOrderCategoryMenu).</summary>
    public const int QUEST = 9;
    /// <summary>The stall keeper: the street stall's menu (StStallSelectWindow).</summary>
    public const int STREET_STALL = 80;
    /// <summary>The hairdresser: the hair salon (hairSalonDialog), its styles and colours on the character.</summary>
    public const int HAIR_SALON = 30;
    /// <summary>The third job's master: the third job menu (ThirdJobChangeMenuManager), its unlock and change.</summary>
    public const int THIRD_JOB = 31;
    /// <summary>The priest of rebirth: the reincarnation windows (ReincarnationManager).</summary>
    public const int REINCARNATION = 32;
    /// <summary>Offers the dungeons (DungeonSelectMenu: training and challenge dungeons).</summary>
    public const int DUNGEON_SELECT = 40;
    /// <summary>Keeps the PvP room lobby (PvRoomWindowManager) of its shop's rules (shopNoS).</summary>
    public const int PVP_ROOM = 41;
    /// <summary>Keeps the tech battle rooms (TechBattleRoomSelectMenu under TechBattleManager).</summary>
    public const int TECH_BATTLE = 42;
    /// <summary>Keeps the defense lobby of its shops' defenses (DefenseTopControl) and its stamina (DefenseStaminaControl).</summary>
    public const int DEFENSE = 43;
    /// <summary>The tournament desk of official PvP (OfficialPvMenuManager) for the tournaments of its shops.</summary>
    public const int OFFICIAL_PV = 44;
    /// <summary>The dungeon repairer: the repair of the evolution dungeons with the repair item (DungeonRepairMenu).</summary>
    public const int DUNGEON_REPAIR = 45;
    /// <summary>A challenge dungeon's reward box in its reward room (ChallengeDungeonRewardManager): its floor is the NPC's GeneralValue.</summary>
    public const int CHALLENGE_REWARD_BOX = 46;
}
