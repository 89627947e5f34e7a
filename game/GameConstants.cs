/*
 * Holds game-wide values, plus helpers that read the ConstData table kept by GlobalResources. Most
 * string fields hold their own name as text, like the names the methods below pass to constData; a
 * few differ, and a few stay null until assigned. Int fields without an initializer start at 0.
 * The fields are static but neither const nor readonly, so any code can overwrite them and every
 * reader sees the change. The nested enums cover window results, option switches, player and team
 * kinds and attack target bits; the methods at the end answer questions about servers, languages,
 * terms pages and store products.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class GameConstants
{
    /// <summary>
    /// The _300, _500, _700 and _ALL fields repeat for auction, bag stack, bag limit, drop rate,
    /// exp, job exp, mail append, trade and warehouse, while BUFFEX has no _ALL. In each, the text
    /// equals the field name.
    /// </summary>
    public static string AUCTION_ADD_NUM_COURSE_300 = "AUCTION_ADD_NUM_COURSE_300";
    public static string AUCTION_ADD_NUM_COURSE_500 = "AUCTION_ADD_NUM_COURSE_500";
    public static string AUCTION_ADD_NUM_COURSE_700 = "AUCTION_ADD_NUM_COURSE_700";
    public static string AUCTION_ADD_NUM_COURSE_ALL = "AUCTION_ADD_NUM_COURSE_ALL";
    public static string AVATARRECYCLE_USE_ITEMNO = "AVATARRECYCLE_USE_ITEMNO";
    public static string BAG_ITEM_STACK_ADD_COURSE_300 = "BAG_ITEM_STACK_ADD_COURSE_300";
    public static string BAG_ITEM_STACK_ADD_COURSE_500 = "BAG_ITEM_STACK_ADD_COURSE_500";
    public static string BAG_ITEM_STACK_ADD_COURSE_700 = "BAG_ITEM_STACK_ADD_COURSE_700";
    public static string BAG_ITEM_STACK_ADD_COURSE_ALL = "BAG_ITEM_STACK_ADD_COURSE_ALL";
    public static string BAG_LIMIT_NUM_COURSE_300 = "BAG_LIMIT_NUM_COURSE_300";
    public static string BAG_LIMIT_NUM_COURSE_500 = "BAG_LIMIT_NUM_COURSE_500";
    public static string BAG_LIMIT_NUM_COURSE_700 = "BAG_LIMIT_NUM_COURSE_700";
    public static string BAG_LIMIT_NUM_COURSE_ALL = "BAG_LIMIT_NUM_COURSE_ALL";
    /// <summary>
    /// These three hold text naming bank settings, not the amounts themselves.
    /// </summary>
    public static string BANK_DEPOSIT_COMMISSION = "BANK_DEPOSIT_COMMISSION";
    public static string BANK_DEPOSIT_MIN_MONEY = "BANK_DEPOSIT_MIN_MONEY";
    public static string BANK_STORED_MAX = "BANK_STORED_MAX";
    public static string BOSS_WARNING_BGM_VOLUME_CUT_RATE = "BOSS_WARNING_BGM_VOLUME_CUT_RATE";
    public static string BOSS_WARNING_BGM_VOLUME_FADE_TIME = "BOSS_WARNING_BGM_VOLUME_FADE_TIME";
    public static string BUFFEX_ACCOUNT_COURSE_300 = "BUFFEX_ACCOUNT_COURSE_300";
    public static string BUFFEX_ACCOUNT_COURSE_500 = "BUFFEX_ACCOUNT_COURSE_500";
    public static string BUFFEX_ACCOUNT_COURSE_700 = "BUFFEX_ACCOUNT_COURSE_700";
    /// <summary>
    /// Four separate names sharing one stem: the plain one and its _X, _Y and _Z forms, each
    /// holding its own text.
    /// </summary>
    public static string CHALLE_DUN_REWARD_SPACE = "CHALLE_DUN_REWARD_SPACE";
    public static string CHALLE_DUN_REWARD_SPACE_X = "CHALLE_DUN_REWARD_SPACE_X";
    public static string CHALLE_DUN_REWARD_SPACE_Y = "CHALLE_DUN_REWARD_SPACE_Y";
    public static string CHALLE_DUN_REWARD_SPACE_Z = "CHALLE_DUN_REWARD_SPACE_Z";
    public static string CHR_FRAME_EXTENSION_ITEM_NO = "CHR_FRAME_EXTENSION_ITEM_NO";
    /// <summary>
    /// One of three death wait names; PV_DEATH_WAIT_SECOND and NOT_REVIVE_DEATH_WAIT_SECOND are
    /// separate entries.
    /// </summary>
    public static string DEATH_WAIT_SECOND = "DEATH_WAIT_SECOND";
    /// <summary>
    /// An int rather than a name, with no initializer, so it reads 0 until something assigns it.
    /// </summary>
    public static int DEFAULT_RIGHT_WEAPON_NO;
    public static string DEFENSE_RECOVER_ITEM_USE_LIMIT = "DEFENSE_RECOVER_ITEM_USE_LIMIT";
    public static string DEFENSE_STAMINA_MAX = "DEFENSE_STAMINA_MAX";
    public static string DP_MAX = "DP_MAX";
    public static string DROP_RATE_COURSE_300 = "DROP_RATE_COURSE_300";
    public static string DROP_RATE_COURSE_500 = "DROP_RATE_COURSE_500";
    public static string DROP_RATE_COURSE_700 = "DROP_RATE_COURSE_700";
    public static string DROP_RATE_COURSE_ALL = "DROP_RATE_COURSE_ALL";
    public static string DUNGEON_POINT_REPAIR_ITEM = "DUNGEON_POINT_REPAIR_ITEM";
    public static string EQUIP_EVO_SUCESS_ITEM = "EQUIP_EVO_SUCESS_ITEM";
    public static string EQUIP_SET_DEFAULT_SET_NO_MAX = "EQUIP_SET_DEFAULT_SET_NO_MAX";
    public static string EQUIP_UPGRADE_CAMPAIGN_VAL = "EQUIP_UPGRADE_CAMPAIGN_VAL";
    public static string EQUIP_UPGRADE_SELECT_ITEM_MAX = "EQUIP_UPGRADE_SELECT_ITEM_MAX";
    public static string EVOLUTIONLEVEL_SAVE_ITEM = "EVOLUTIONLEVEL_SAVE_ITEM";
    public static string EXP_RATE_COURSE_300 = "EXP_RATE_COURSE_300";
    public static string EXP_RATE_COURSE_500 = "EXP_RATE_COURSE_500";
    public static string EXP_RATE_COURSE_700 = "EXP_RATE_COURSE_700";
    public static string EXP_RATE_COURSE_ALL = "EXP_RATE_COURSE_ALL";
    public static string FIRST_GIFT_PET_NO = "FIRST_GIFT_PET_NO";
    public static string FIRST_JOB_CHANGE_LV = "FIRST_JOB_CHANGE_LV";
    public static string FIRST_LOGIN_PLEASE_TOUCH = "FIRST_LOGIN_PLEASE_TOUCH";
    /// <summary>
    /// Ends in _CONST_NAME and holds its own name, unlike PARTY_MAX_MEMBER_CONST_NAME, whose text
    /// is PartyMaxMember.
    /// </summary>
    public static string FRIEND_MAX_MEMBER_CONST_NAME = "FRIEND_MAX_MEMBER_CONST_NAME";
    /// <summary>
    /// An int with no initializer, so it reads 0 until code assigns it.
    /// </summary>
    public static int GROUND_ADJUST_Y;
    public static string GUILD_BULLET_BOARD_LOG_MAX_COUNT = "GUILD_BULLET_BOARD_LOG_MAX_COUNT";
    public static string GUILD_BULLET_BOARD_MSG_MAX_COUNT = "GUILD_BULLET_BOARD_MSG_MAX_COUNT";
    public static string GUILD_CREATE_COST_MONEY = "GUILD_CREATE_COST_MONEY";
    public static string GUILD_CREATE_NEED_LV = "GUILD_CREATE_NEED_LV";
    public static string GUILD_DEFAULT_MAX_MEMBER_CONST_NAME = "GUILD_DEFAULT_MAX_MEMBER_CONST_NAME";
    public static string GUILD_GUARDIAN_CAGE_COUNT = "GUILD_GUARDIAN_CAGE_COUNT";
    /// <summary>
    /// Has no initializer, so this string is null until assigned, while its neighbours hold their
    /// own names.
    /// </summary>
    public static string GUIlD_ROOM_RENTAL_COST_BASE_VALUE;
    /// <summary>
    /// Both league switches, this one and LEAGUE_MODE_ENABLE, are ints that start at 0.
    /// </summary>
    public static int GVG_LEAGUE_MODE_ENABLE;
    public static string HAIR_SALON_MAKEUP_STONE_NO = "HAIR_SALON_MAKEUP_STONE_NO";
    public static string HOME_RETURN_WAIT_SEC = "HOME_RETURN_WAIT_SEC";
    /// <summary>
    /// The plain, PV_ and SIEGE_ item cool time names are three separate entries.
    /// </summary>
    public static string ITEM_USED_COOL_TIME = "ITEM_USED_COOL_TIME";
    public static string JOBEXP_RATE_COURSE_300 = "JOBEXP_RATE_COURSE_300";
    public static string JOBEXP_RATE_COURSE_500 = "JOBEXP_RATE_COURSE_500";
    public static string JOBEXP_RATE_COURSE_700 = "JOBEXP_RATE_COURSE_700";
    public static string JOBEXP_RATE_COURSE_ALL = "JOBEXP_RATE_COURSE_ALL";
    public static int LEAGUE_MODE_ENABLE;
    /// <summary>
    /// An int holding 7 itself, not a name to look up.
    /// </summary>
    public static int LOGIN_DATE_SEVEN = 7;
    public static string LOGIN_NOTIFY_DISABLE = "LOGIN_NOTIFY_DISABLE";
    public static string MAIL_APPEND_ADD_NUM_COURSE_300 = "MAIL_APPEND_ADD_NUM_COURSE_300";
    public static string MAIL_APPEND_ADD_NUM_COURSE_500 = "MAIL_APPEND_ADD_NUM_COURSE_500";
    public static string MAIL_APPEND_ADD_NUM_COURSE_700 = "MAIL_APPEND_ADD_NUM_COURSE_700";
    public static string MAIL_APPEND_ADD_NUM_COURSE_ALL = "MAIL_APPEND_ADD_NUM_COURSE_ALL";
    public static string MAIL_ATTACH_MAX = "MAIL_ATTACH_MAX";
    public static string MAIL_ATTACH_WEIGHT_MAX = "MAIL_ATTACH_WEIGHT_MAX";
    public static string MAIL_PROTECT_MAX = "MAIL_PROTECT_MAX";
    public static string MAX_PLAYER_NAME_CHAR = "MAX_PLAYER_NAME_CHAR";
    public static string MOB_HIDE_ON_OFF_FLAG = "MOB_HIDE_ON_OFF_FLAG";
    /// <summary>
    /// 999,999,999 fits an int, whose maximum is 2,147,483,647; even the sum of two of them,
    /// 1,999,999,998, does not overflow.
    /// </summary>
    public static int MONEY_MAX = 999999999;
    /// <summary>
    /// Has no initializer, so it is null until assigned. The same holds for WebAPIDistributionCode,
    /// WebResURL, developAppName, iPhoneAppID and iPhoneAppName.
    /// </summary>
    public static string MarketURL;
    public static string NOT_REVIVE_DEATH_WAIT_SECOND = "NOT_REVIVE_DEATH_WAIT_SECOND";
    public static string NOVICE_CHANGE_JOB_MAX_LV = "NOVICE_CHANGE_JOB_MAX_LV";
    public static string NOVICE_CHANGE_JOB_MIN_LV = "NOVICE_CHANGE_JOB_MIN_LV";
    public static string PARTY_MAX_INSPECTION = "PARTY_MAX_INSPECTION";
    /// <summary>
    /// The only _CONST_NAME field whose text differs from its field name, so code using it passes
    /// PartyMaxMember.
    /// </summary>
    public static string PARTY_MAX_MEMBER_CONST_NAME = "PartyMaxMember";
    public static string PET_FIRST_GAIN_ACHIEVE_NO = "PET_FIRST_GAIN_ACHIEVE_NO";
    public static string PREMIUM_TICKET_ITEM_NO = "PREMIUM_TICKET_ITEM_NO";
    public static string PRIO_REVIVAL_ITEM_NO = "PRIO_REVIVAL_ITEM_NO";
    public static string PV_DEATH_WAIT_SECOND = "PV_DEATH_WAIT_SECOND";
    public static string PV_INVINCIBLE_TIME = "PV_INVINCIBLE_TIME";
    public static string PV_ITEM_USED_COOL_TIME = "PV_ITEM_USED_COOL_TIME";
    public static string QUEST_ACCEPT_MAX = "QUEST_ACCEPT_MAX";
    public static string RECHANGE_JOB_MAX_LV = "RECHANGE_JOB_MAX_LV";
    public static string RECYCLE_GAIN_ITEM_NO = "RECYCLE_GAIN_ITEM_NO";
    public static string RECYCLE_NEED_AVATAR_COUNT = "RECYCLE_NEED_AVATAR_COUNT";
    public static string REFRESH_SKILL_CHARGE_TIME_MAX = "REFRESH_SKILL_CHARGE_TIME_MAX";
    public static string REFRESH_SKILL_REST_TIME_MAX = "REFRESH_SKILL_REST_TIME_MAX";
    public static string REINCARNATION_COST_ITEM_NO = "REINCARNATION_COST_ITEM_NO";
    public static string REINCARNATION_REDUCE_UNIT = "REINCARNATION_REDUCE_UNIT";
    public static string REVIVAL_ITEM_NO = "REVIVAL_ITEM_NO";
    public static string REWARD_JUDGE_ITEM_NO = "REWARD_JUDGE_ITEM_NO";
    public static string SECOND_JOBCHANGE_LEVEL = "SECOND_JOBCHANGE_LEVEL";
    public static string SECOND_JOBCHANGE_NEED_JEXP = "SECOND_JOBCHANGE_NEED_JEXP";
    public static string SECOND_JOBCHANGE_UNLOCK_ITEM_NO = "SECOND_JOBCHANGE_UNLOCK_ITEM_NO";
    public static string SELECT_ITEM_MAX = "SELECT_ITEM_MAX";
    public static string SHORTCUT_EQUIP_COOL_TIME = "SHORTCUT_EQUIP_COOL_TIME";
    public static string SIEGE_ITEM_USED_COOL_TIME = "SIEGE_ITEM_USED_COOL_TIME";
    public static string SIEGE_REGENE_NPC_NO = "SIEGE_REGENE_NPC_NO";
    public static string SIEGE_START_INVINCIBLE_TIME = "SIEGE_START_INVINCIBLE_TIME";
    public static string THIRD_JOBCHANGE_LEVEL = "THIRD_JOBCHANGE_LEVEL";
    public static string TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE = "TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE";
    public static string TOTAL_POINT_RANKING_EVENT_RANKING_TOP = "TOTAL_POINT_RANKING_EVENT_RANKING_TOP";
    public static string TOTAL_POINT_RANKING_EVENT_STAMINA_MAX = "TOTAL_POINT_RANKING_EVENT_STAMINA_MAX";
    public static string TRADE_ADD_NUM_COURSE_300 = "TRADE_ADD_NUM_COURSE_300";
    public static string TRADE_ADD_NUM_COURSE_500 = "TRADE_ADD_NUM_COURSE_500";
    public static string TRADE_ADD_NUM_COURSE_700 = "TRADE_ADD_NUM_COURSE_700";
    public static string TRADE_ADD_NUM_COURSE_ALL = "TRADE_ADD_NUM_COURSE_ALL";
    public static string TUTORIAL_AFTER_HOME = "TUTORIAL_AFTER_HOME";
    public static string USER_RAID_MAX_NUM = "USER_RAID_MAX_NUM";
    public static string USER_RAID_RECEPTION_FIELD_NO = "USER_RAID_RECEPTION_FIELD_NO";
    public static string USER_RAID_REWARD_NPC_NO = "USER_RAID_REWARD_NPC_NO";
    /// <summary>
    /// Five sort-filter switches, all ints with no initializer, so each is 0 until assigned.
    /// </summary>
    public static int USE_NEW_SORT_FILTER_BAG;
    public static int USE_NEW_SORT_FILTER_EQ_UPG_ITEM_SELECT;
    public static int USE_NEW_SORT_FILTER_GARAGE;
    public static int USE_NEW_SORT_FILTER_MAIL_APPEND;
    public static int USE_NEW_SORT_FILTER_SHOPBOX;
    public static string USE_NEW_USER_RAID_NOTIFY = "USE_NEW_USER_RAID_NOTIFY";
    public static string WAREHOUSE_ITEM_STACK_ADD_COURSE_300 = "WAREHOUSE_ITEM_STACK_ADD_COURSE_300";
    public static string WAREHOUSE_ITEM_STACK_ADD_COURSE_500 = "WAREHOUSE_ITEM_STACK_ADD_COURSE_500";
    public static string WAREHOUSE_ITEM_STACK_ADD_COURSE_700 = "WAREHOUSE_ITEM_STACK_ADD_COURSE_700";
    public static string WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL = "WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL";
    public static string WVW_RESCUE_COMMAND_NO = "WVW_RESCUE_COMMAND_NO";
    public static string WebAPIDistributionCode;
    /// <summary>
    /// An int with no initializer, so it is 0 until set; its string neighbours start out null.
    /// </summary>
    public static int WebAPIPlatformCode;
    public static string WebResURL;
    public static string developAppName;
    /// <summary>Fallback values of constants (ConstData row named like the nested enum).</summary>
    public static class eConstDefineValue
    {
        /// <summary>
        /// Default is 3 and Course is 5; the same-named enum in eConstDefineValueIndex gives their
        /// columns, 0 and 1.
        /// </summary>
        public enum ShortcutPageMax { Default = 3, Course = 5 }
        /// <summary>
        /// Off is 0 and On is 1, as in the other two _SC switches below.
        /// </summary>
        public enum Emo_SC { Off = 0, On = 1 }
        public enum Quest_SC { Off = 0, On = 1 }
        public enum HomeReturn_SC { Off = 0, On = 1 }
    }
    /// <summary>Column of a value in a ConstData row.</summary>
    public static class eConstDefineValueIndex
    {
        /// <summary>
        /// Default is column 0 and Course is column 1, matching the members of
        /// eConstDefineValue.ShortcutPageMax.
        /// </summary>
        public enum ShortcutPageMax { Default = 0, Course = 1 }
    }
    // Saved option values (PlayerPrefs); the option windows save a switch as 1 (on) or 0 (off).
    public enum eMyLifeBarControl { Off = 0, On = 1 }
    /// <summary>
    /// Default is an alias of Off, so it equals 0, and a switch on this enum cannot have case
    /// labels for both.
    /// </summary>
    public enum eOptionControlBlackListDisp { Off = 0, On = 1, Default = Off }
    public enum eOptionControlGuerrillaQuestNotify { Off = 0, On = 1 }
    /// <summary>
    /// Here Default is an alias of On, so it equals 1, the opposite of the black list enum above.
    /// </summary>
    public enum eOptionControlGuidelineDisp { Off = 0, On = 1, Default = On }
    public enum eOptionControlInspection { Off = 0, On = 1 }
    /// <summary>
    /// Named Visible_Off and Visible_On, but holding the same 0 and 1 as the plain switches.
    /// </summary>
    public enum eOptionControlPartyBarState { Visible_Off = 0, Visible_On = 1 }
    /// <summary>Push notices received: 3 is all (OptionControlSettingWindow.DefaultSetting).</summary>
    public enum eOptionControlPushNotifyType { Default = 3 }
    /// <summary>0 until the hair salon's guide was shown (hairSalonDialog).</summary>
    public enum eOptionControlSalonIsFirst { Default = 0 }
    /// <summary>
    /// Lowercase off and on with the same 0 and 1 values; the next enum uses the same spelling.
    /// </summary>
    public enum eOptionControlScreenShot { off = 0, on = 1 }
    public enum eOptionControlScreenshotNPCMonsterName { off = 0, on = 1 }
    public enum eOptionControlShowDrop { Off = 0, On = 1 }
    public enum eOptionControlSiegeNotify { Off = 0, On = 1 }
    /// <summary>Skill boost table row chosen (SkillBoostExec finds it with FindIdx; the first row at the start).</summary>
    public enum eOptionControlSkillBoostSettingFlag { All = 1 }
    public enum eOptionControlUserRaidNotify { Off = 0, On = 1 }
    public enum eOptionCtrlLifeBarIcon { Off = 0, On = 1 }
    public enum eOptionCtrlSleepStop { Off = 0, On = 1 }
    public enum eOptionCtrlStampIcon { Off = 0, On = 1 }
    public static string iPhoneAppID;
    public static string iPhoneAppName;
    /// <summary>
    /// Consts, so their numbers 0 to 5 are copied into the code that uses them at compile time.
    /// </summary>
    public static class EquipCategory
    {
        public const int ARMOUR = 0;
        public const int CUTE = 1;
        public const int JOIN_PARTY = 2;
        public const int UNDIES = 3;
        public const int USE = 4;
        public const int WEAPON = 5;
    }
    /// <summary>
    /// None is 0 and NoneEventStaff is 1.
    /// </summary>
    public static class EventStaffType
    {
        public const int None = 0;
        public const int NoneEventStaff = 1;
    }
    /// <summary>
    /// Values follow declaration order from 0: Cannon is 0, ME is 4 and USER is 14, and inserting a
    /// member shifts every later value.
    /// </summary>
    public enum PlayerType
    {
        Cannon,
        EVENTSTAFF,
        FARM_MOB,
        LOCKON,
        ME,
        MOB,
        NPC,
        OPC,
        OTHER_PC,
        OTHER_PLAYER,
        OWN_PC,
        PLAYER,
        PVP,
        TECH_BATTLE,
        USER
    }
    /// <summary>
    /// LeftWeapon is 0 and RightWeapon is 1.
    /// </summary>
    public enum ST_BONE_TYPE
    {
        LeftWeapon,
        RightWeapon
    }
    /// <summary>
    /// SwitchingEquip is the only member, with value 0.
    /// </summary>
    public enum SkillLearningYype
    {
        SwitchingEquip
    }
    /// <summary>Whom an attack reaches: flags (FieldPlayerManager.GetTargets tests each bit).</summary>
    public enum TargetType
    {
        /// <summary>
        /// The bits combine, so ENEMY|SELF is 5. The enum has no Flags attribute, so ToString of 5
        /// gives the digit 5, not the member names.
        /// </summary>
        ENEMY = 1,
        FRIEND = 2,
        SELF = 4,
        WITH_PARTY = 8
    }
    /// <summary>
    /// Eleven members valued 0 to 10 in order: ATTACK is 0, NONE is 4, NULL is 5 and Watching is
    /// 10.
    /// </summary>
    public enum TeamType
    {
        ATTACK,
        FRIEND,
        GOOD,
        Monster,
        NONE,
        NULL,
        Neutral,
        OTHER,
        Team01,
        Team02,
        Watching
    }
    /// <summary>
    /// Values follow declaration order from ACHIEVE_CATEGORY at 0. Inserting a member shifts the
    /// values of every later member and of the aliases that point at them.
    /// </summary>
    public enum WindowResult
    {
        ACHIEVE_CATEGORY,
        BACK,
        BACK_MENU,
        BACK_TITLE,
        B_CLOSE,
        Back,
        BackSelected,
        Button1,
        CANCEL,
        CHANGE,
        CLOSE,
        CLOSE_WINDOW,
        COMPLETED,
        CONVERGED_WINDOW,
        Cancel,
        Cash,
        Close,
        Closed,
        Comp,
        DECIDE,
        DEL,
        DOALIFE_RETURN_CHOICE_WINDOW,
        DOALIFE_RETURN_TITLE,
        Decide,
        END,
        EnterSelected,
        Error,
        Evolve,
        FIRST_BUTTON,
        False,
        Finish,
        HOME,
        INIT,
        JUMP,
        MAX,
        NG,
        NONE,
        N_CLOSE,
        No,
        Non,
        None,
        OK,
        OK_END,
        OUT_CANCEL,
        OUT_NORMAL,
        Other,
        RELOAD,
        RETRY,
        RETURN,
        RIGHT_BUTTON,
        Reserve,
        SELECT_CANCEL,
        SERIAL_CODE_USE,
        SUB_WINDOW,
        SUCCESSED,
        Selected03,
        Sellect,
        THIRD_BUTTON,
        T_CLOSE,
        True,
        UPDATE,
        Unknown,
        UserChanged,
        YES,
        /// <summary>The reward box's take (ChallengeDungeonRewardAcceptWindow) reports False, which its box reads under this name.</summary>
        RESULT_YES = False,
        /// <summary>Reported where the reader reads OK: the element dialog's giving (ElementGranrWindow), the pet
        /// gift's close (PetWindowManager), the food menu's feeding (PetManageWindow).</summary>
        Yes = OK,
        /// <summary>
        /// DecideButton and Positive both equal OK. A switch can therefore hold a case label for
        /// only one of OK's aliases, and Enum.ToString may return any of their names.
        /// </summary>
        DecideButton = OK,
        /// <summary>
        /// Another alias of OK, so a reader testing for OK also accepts Positive.
        /// </summary>
        Positive = OK,
        /// <summary>The feeding confirmation's cancel, which the food menu reads as Negative.</summary>
        Negative = Cancel,
        /// <summary>The pet sale confirmation's cancel, which the pet box reads as Cancel.</summary>
        CACEL = Cancel,
        /// <summary>The reward box's take of all (ChallengeDungeonRewardAllAcceptWindow) reports True on success, which
        /// its box reads under this name.</summary>
        RESULT_OK = True,
        /// <summary>The evolution count window (EvolutionItemCountWindow) reports NEXT after its result, which the
        /// evolution bag reads as OUT_OK and the challenge reward bag as OK.</summary>
        NEXT = OK,
        /// <summary>
        /// An alias of OK, so a window reporting NEXT, Yes or OK also matches a test for OUT_OK.
        /// </summary>
        OUT_OK = OK,
        /// <summary>The friend prompt (FriendPromptExec) reports Reserve when the request is held, which the request
        /// list (ApplyCheckExec) reads as NO: it keeps the request.</summary>
        NO = Reserve
    }
    /// <summary>Host of the game's web API, from the settings file.</summary>
    public static string WebAPIHttpHost { get { return AvabelSetting.Instance.WebAPIHttpHost; } }
    /// <summary>
    /// Plain string values; unlike the key fields above, their text is not their field name.
    /// </summary>
    public static string UI_ROOT_PATH = "UI Root (2D)";
    public static string STATIC_UI_ROOT_PATH = "UI Root (Static)";
    /// <summary>
    /// Each resource path ends in a slash, so appending a name directly forms the path:
    /// RESOURCE_PATH_MOB + x gives mob/x.
    /// </summary>
    public static string RESOURCE_PATH_EFFECT = "effect/";
    public static string RESOURCE_PATH_MOB = "mob/";
    public static string RESOURCE_PATH_PET = "pet/";
    public static string RESOURCE_PATH_SLASH = "/";

    /// <summary>World number of the world-vs-world server (set when the server tells it).</summary>
    public static int WvWServerNo = 0;

    /// <summary>Server groups whose players choose a world.</summary>
    public static int[] WorldSelectServerGroups = new int[0];

    /// <summary>
    /// WvWServerNo starts at 0, so world 0 counts as the world-vs-world server until
    /// SetCustomWvWServerNo sets another number.
    /// </summary>
    public static bool IsWvWServer(int worldNo)
    {
        return worldNo == WvWServerNo;
    }

    public static void SetCustomWvWServerNo(int worldNo)
    {
        // Overwrites the number with no range check; every later IsWvWServer call compares against
        // the new value.
        WvWServerNo = worldNo;
    }

    /// <summary>The sport (event) server, named by the constant SportServerWorldNo.</summary>
    public static bool IsSportServer(int worldNo)
    {
        // When GetIntValueTry yields no value, the result is false for every world number.
        int? sport = GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("SportServerWorldNo");
        return sport.HasValue && sport.Value == worldNo;
    }

    /// <summary>The entrance a player comes out of when coming back from a dungeon (constant DungeonEntranceNo).</summary>
    public static byte GetDungeonEntranceNo()
    {
        // A missing constant gives 0. In an unchecked context the cast to byte keeps only the low
        // 8 bits, so 300 would become 44.
        return (byte)(GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("DungeonEntranceNo") ?? 0);
    }

    /// <summary>The entrance a player comes out of when coming back from PvP (constant PvPEntranceNo).</summary>
    public static byte GetPvPEntranceNo()
    {
        // Works like GetDungeonEntranceNo: a missing constant gives 0, and values above 255 lose
        // their high bits.
        return (byte)(GlobalResources.GLOBAL_RESOURCES.constData.GetIntValueTry("PvPEntranceNo") ?? 0);
    }

    /// <summary>Whether trading through the account is closed for a language (constant AccountTradeBlockLang lists them).</summary>
    public static bool CheckAccountTradeBlockLang(LanguageType language)
    {
        // Shares ListsLanguage with CheckMailTradeBlockLang; only the constant name differs.
        return ListsLanguage("AccountTradeBlockLang", language);
    }

    /// <summary>Whether sending items by mail is closed for a language (constant MailTradeBlockLang lists them).</summary>
    public static bool CheckMailTradeBlockLang(LanguageType language)
    {
        return ListsLanguage("MailTradeBlockLang", language);
    }

    static bool ListsLanguage(string constName, LanguageType language)
    {
        // Find looks the row up by name; if the row is missing, the language counts as not listed.
        var elem = GlobalResources.GLOBAL_RESOURCES.constData.Find(constName);
        // Entries are compared as text with the language's number. A language with value 2 matches
        // only the exact string 2, not 02 or a padded 2.
        return elem != null && System.Array.IndexOf(elem.value, ((int)language).ToString()) >= 0;
    }

    /// <summary>
    /// The pages of the terms of use in a language, on the game's web host: /term/&lt;language&gt;/term1.txt, term2.txt, ...
    /// (the review build reads the review pages, review1.txt, ...).
    /// </summary>
    public static string[] GetTermURL(LanguageType language, LanguageType userLanguage, bool isUnderReview)
    {
        // Fixed at two, so the result is always term1.txt and term2.txt, or review1.txt and
        // review2.txt.
        const int pageCount = 2;
        // The host is read through WebAPIHttpHost on every call, and the language code comes from
        // StringTable for the language argument.
        string folder = "http://" + WebAPIHttpHost + "/term/" + global::StringTable.GetLanguageCode(language) + "/";
        var urls = new string[pageCount];
        for (int i = 0; i < pageCount; i++)
        {
            // i runs through 0 and 1, so i + 1 names pages 1 and 2.
            urls[i] = folder + (isUnderReview ? "review" : "term") + (i + 1) + ".txt";
        }
        return urls;
    }

    /// <summary>The store's item type of a product: subscriptions end in ".sub", everything else is a single purchase.</summary>
    public static string GetItemTypeByProductIdForGoogleplay(string productId)
    {
        // A null id gives inapp. An id like a.b.sub gives subs, but a.b.subs gives inapp, because
        // only a .sub ending counts.
        return productId != null && productId.EndsWith(".sub") ? "subs" : "inapp";
    }

    /// <summary>The key of a product: its id without the application's prefix (the part after the last '.').</summary>
    public static string GetProductIdKeyByProductId(string productId)
    {
        // Null or empty ids come back unchanged.
        if (string.IsNullOrEmpty(productId)) return productId;
        // LastIndexOf finds the final dot, so x.y.gold100 gives gold100. An id with no dot is
        // returned whole, and an id ending in a dot gives an empty key.
        int dot = productId.LastIndexOf('.');
        return dot >= 0 ? productId.Substring(dot + 1) : productId;
    }
}
