using System;
using System.Collections.Generic;
using System.Linq;

public static class GameConstants
{
    public static int AUCTION_ADD_NUM_COURSE_300;
    public static int AUCTION_ADD_NUM_COURSE_500;
    public static int AUCTION_ADD_NUM_COURSE_700;
    public static int AUCTION_ADD_NUM_COURSE_ALL;
    public static int AVATARRECYCLE_USE_ITEMNO;
    public static int BAG_ITEM_STACK_ADD_COURSE_300;
    public static int BAG_ITEM_STACK_ADD_COURSE_500;
    public static int BAG_ITEM_STACK_ADD_COURSE_700;
    public static int BAG_ITEM_STACK_ADD_COURSE_ALL;
    public static int BAG_LIMIT_NUM_COURSE_300;
    public static int BAG_LIMIT_NUM_COURSE_500;
    public static int BAG_LIMIT_NUM_COURSE_700;
    public static int BAG_LIMIT_NUM_COURSE_ALL;
    public static int BANK_DEPOSIT_COMMISSION;
    public static int BANK_DEPOSIT_MIN_MONEY;
    public static int BANK_STORED_MAX;
    public static float BOSS_WARNING_BGM_VOLUME_CUT_RATE;
    public static float BOSS_WARNING_BGM_VOLUME_FADE_TIME;
    public static int BUFFEX_ACCOUNT_COURSE_300;
    public static int BUFFEX_ACCOUNT_COURSE_500;
    public static int BUFFEX_ACCOUNT_COURSE_700;
    public static int CHALLE_DUN_REWARD_SPACE;
    public static int CHALLE_DUN_REWARD_SPACE_X;
    public static int CHALLE_DUN_REWARD_SPACE_Y;
    public static int CHALLE_DUN_REWARD_SPACE_Z;
    public static int CHR_FRAME_EXTENSION_ITEM_NO;
    public static bool CheckAccountTradeBlockLang(object a0) {  return default; }
    public static bool CheckMailTradeBlockLang(object a0) {  return default; }
    public static string DEATH_WAIT_SECOND;
    public static int DEFAULT_RIGHT_WEAPON_NO;
    public static int DEFENSE_RECOVER_ITEM_USE_LIMIT;
    public static int DEFENSE_STAMINA_MAX;
    public static int DP_MAX;
    public static float DROP_RATE_COURSE_300;
    public static float DROP_RATE_COURSE_500;
    public static float DROP_RATE_COURSE_700;
    public static float DROP_RATE_COURSE_ALL;
    public static int DUNGEON_POINT_REPAIR_ITEM;
    public static int EQUIP_EVO_SUCESS_ITEM;
    public static int EQUIP_SET_DEFAULT_SET_NO_MAX;
    public static int EQUIP_UPGRADE_CAMPAIGN_VAL;
    public static int EQUIP_UPGRADE_SELECT_ITEM_MAX;
    public static int EVOLUTIONLEVEL_SAVE_ITEM;
    public static float EXP_RATE_COURSE_300;
    public static float EXP_RATE_COURSE_500;
    public static float EXP_RATE_COURSE_700;
    public static float EXP_RATE_COURSE_ALL;
    public static int FIRST_GIFT_PET_NO;
    public static int FIRST_JOB_CHANGE_LV;
    public static int FIRST_LOGIN_PLEASE_TOUCH;
    public static string FRIEND_MAX_MEMBER_CONST_NAME;
    public static int GROUND_ADJUST_Y;
    public static int GUILD_BULLET_BOARD_LOG_MAX_COUNT;
    public static string GUILD_BULLET_BOARD_MSG_MAX_COUNT;
    public static int GUILD_CREATE_COST_MONEY;
    public static int GUILD_CREATE_NEED_LV;
    public static string GUILD_DEFAULT_MAX_MEMBER_CONST_NAME;
    public static int GUILD_GUARDIAN_CAGE_COUNT;
    public static int GUIlD_ROOM_RENTAL_COST_BASE_VALUE;
    public static byte GetDungeonEntranceNo() {  return default; }
    public static string GetItemTypeByProductIdForGoogleplay(string a0) {  return default; }
    public static string GetProductIdKeyByProductId(string a0) {  return default; }
    public static byte GetPvPEntranceNo() {  return default; }
    public static string[] GetTermURL(LanguageType a0, object a1, object a2) {  return default; }
    public static int HAIR_SALON_MAKEUP_STONE_NO;
    public static int HOME_RETURN_WAIT_SEC;
    public static int ITEM_USED_COOL_TIME;
    public static bool IsSportServer(object a0) {  return default; }
    public static bool IsWvWServer(object a0) {  return default; }
    public static float JOBEXP_RATE_COURSE_300;
    public static float JOBEXP_RATE_COURSE_500;
    public static float JOBEXP_RATE_COURSE_700;
    public static float JOBEXP_RATE_COURSE_ALL;
    public static int LOGIN_DATE_SEVEN;
    public static int LOGIN_NOTIFY_DISABLE;
    public static int MAIL_APPEND_ADD_NUM_COURSE_300;
    public static int MAIL_APPEND_ADD_NUM_COURSE_500;
    public static int MAIL_APPEND_ADD_NUM_COURSE_700;
    public static int MAIL_APPEND_ADD_NUM_COURSE_ALL;
    public static int MAIL_ATTACH_MAX;
    public static int MAIL_ATTACH_WEIGHT_MAX;
    public static int MAIL_PROTECT_MAX;
    public static string MAX_PLAYER_NAME_CHAR;
    public static bool MOB_HIDE_ON_OFF_FLAG;
    public static int MONEY_MAX;
    public static string MarketURL;
    public static string NOT_REVIVE_DEATH_WAIT_SECOND;
    public static int NOVICE_CHANGE_JOB_MAX_LV;
    public static int NOVICE_CHANGE_JOB_MIN_LV;
    public static int PARTY_MAX_INSPECTION;
    public static string PARTY_MAX_MEMBER_CONST_NAME;
    public static int PET_FIRST_GAIN_ACHIEVE_NO;
    public static int PREMIUM_TICKET_ITEM_NO;
    public static int PRIO_REVIVAL_ITEM_NO;
    public static int PV_DEATH_WAIT_SECOND;
    public static int PV_INVINCIBLE_TIME;
    public static int PV_ITEM_USED_COOL_TIME;
    public static int QUEST_ACCEPT_MAX;
    public static int RECHANGE_JOB_MAX_LV;
    public static int RECYCLE_GAIN_ITEM_NO;
    public static int RECYCLE_NEED_AVATAR_COUNT;
    public static int REFRESH_SKILL_CHARGE_TIME_MAX;
    public static int REFRESH_SKILL_REST_TIME_MAX;
    public static int REINCARNATION_COST_ITEM_NO;
    public static int REINCARNATION_REDUCE_UNIT;
    public static string RESOURCE_PATH_EFFECT;
    public static string RESOURCE_PATH_MOB;
    public static string RESOURCE_PATH_PET;
    public static string RESOURCE_PATH_SLASH;
    public static int REVIVAL_ITEM_NO;
    public static int REWARD_JUDGE_ITEM_NO;
    public static int SECOND_JOBCHANGE_LEVEL;
    public static int SECOND_JOBCHANGE_NEED_JEXP;
    public static int SECOND_JOBCHANGE_UNLOCK_ITEM_NO;
    public static int SELECT_ITEM_MAX;
    public static int SHORTCUT_EQUIP_COOL_TIME;
    public static int SIEGE_ITEM_USED_COOL_TIME;
    public static int SIEGE_REGENE_NPC_NO;
    public static int SIEGE_START_INVINCIBLE_TIME;
    public static string STATIC_UI_ROOT_PATH;
    public static void SetCustomWvWServerNo(object a0) {  }
    public static int THIRD_JOBCHANGE_LEVEL;
    public static int TOTAL_POINT_RANKING_EVENT_MY_RANKING_RANGE;
    public static int TOTAL_POINT_RANKING_EVENT_RANKING_TOP;
    public static int TOTAL_POINT_RANKING_EVENT_STAMINA_MAX;
    public static int TRADE_ADD_NUM_COURSE_300;
    public static int TRADE_ADD_NUM_COURSE_500;
    public static int TRADE_ADD_NUM_COURSE_700;
    public static int TRADE_ADD_NUM_COURSE_ALL;
    public static int TUTORIAL_AFTER_HOME;
    public static string UI_ROOT_PATH;
    public static int USER_RAID_MAX_NUM;
    public static int USER_RAID_RECEPTION_FIELD_NO;
    public static int USER_RAID_REWARD_NPC_NO;
    public static int USE_NEW_SORT_FILTER_BAG;
    public static int USE_NEW_SORT_FILTER_EQ_UPG_ITEM_SELECT;
    public static int USE_NEW_SORT_FILTER_GARAGE;
    public static int USE_NEW_SORT_FILTER_MAIL_APPEND;
    public static int USE_NEW_SORT_FILTER_SHOPBOX;
    public static int USE_NEW_USER_RAID_NOTIFY;
    public static int WAREHOUSE_ITEM_STACK_ADD_COURSE_300;
    public static int WAREHOUSE_ITEM_STACK_ADD_COURSE_500;
    public static int WAREHOUSE_ITEM_STACK_ADD_COURSE_700;
    public static int WAREHOUSE_ITEM_STACK_ADD_COURSE_ALL;
    public static int WVW_RESCUE_COMMAND_NO;
    public static string WebAPIDistributionCode;
    public static string WebAPIHttpHost;
    public static int WebAPIPlatformCode;
    public static string WebResURL;
    public static int WorldSelectServerGroups;
    public static int WvWServerNo;
    public static string developAppName;
    public static int eConstDefineValue;
    public static int eConstDefineValueIndex;
    public static int eMyLifeBarControl;
    public static int eOptionControlBlackListDisp;
    public static int eOptionControlGuerrillaQuestNotify;
    public static int eOptionControlGuidelineDisp;
    public static int eOptionControlInspection;
    public static int eOptionControlPartyBarState;
    public static int eOptionControlPushNotifyType;
    public static int eOptionControlSalonIsFirst;
    public static int eOptionControlScreenShot;
    public static string eOptionControlScreenshotNPCMonsterName;
    public static int eOptionControlShowDrop;
    public static int eOptionControlSiegeNotify;
    public static bool eOptionControlSkillBoostSettingFlag;
    public static int eOptionControlUserRaidNotify;
    public static string eOptionCtrlLifeBarIcon;
    public static int eOptionCtrlSleepStop;
    public static string eOptionCtrlStampIcon;
    public static string iPhoneAppID;
    public static string iPhoneAppName;
    public static int off;
    public static int on;
    public static class EquipCategory
    {
        public const int ARMOUR = 0;
        public const int CUTE = 1;
        public const int JOIN_PARTY = 2;
        public const int UNDIES = 3;
        public const int USE = 4;
        public const int WEAPON = 5;
    }
    public static class EventStaffType
    {
        public const int None = 0;
        public const int NoneEventStaff = 1;
    }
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
    public enum ST_BONE_TYPE
    {
        LeftWeapon,
        RightWeapon
    }
    public enum SkillLearningYype
    {
        SwitchingEquip
    }
    public enum StringTable
    {
        AppMessage_Menu,
        AppMessage_Syvodex,
        CANCEL_OR_QUESTION_MARK,
        CHOICE,
        COMMON,
        ChatData,
        EVENT,
        ErrorMessage,
        ErrorUI1,
        ErrorUI2,
        GetDefined,
        GetLanguageZipName,
        GetStringTable,
        IngameString,
        ItemFinder,
        ItemUpgrade,
        LoginUI1,
        LoginUI10,
        LoginUI2,
        LoginUI3,
        LoginUI4,
        LoginUI5,
        LoginUI6,
        LoginUI8,
        LoginUI9,
        MissionData,
        NUM_MONEY,
        NoticeData,
        RetryUI1,
        SELECT_NO,
        StringTableGetValue,
        SystemUI1,
        SystemUI11,
        SystemUI12,
        SystemUI13,
        SystemUI14,
        SystemUI15,
        SystemUI16,
        SystemUI17,
        SystemUI18,
        SystemUI19,
        SystemUI20,
        SystemUI24,
        SystemUI25,
        SystemUI32,
        SystemUI37,
        SystemUI39,
        SystemUI4,
        SystemUI45,
        SystemUI46,
        SystemUI47,
        SystemUI5,
        SystemUI51,
        SystemUI53,
        SystemUI9,
        SystemWordingDataLoad,
        TABLE_NO_PVP,
        TABLE_NO_TITLE,
        TableData,
        TrimDoubleQuotes,
        UIData,
        USER_COLOR_START,
        dtBattleUI,
        dtCommon,
        dtTownUI,
        languageType
    }
    public enum TargetType
    {
        ENEMY,
        FRIEND,
        SELF,
        WITH_PARTY
    }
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
        CACEL,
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
        DecideButton,
        END,
        EnterSelected,
        Error,
        Evolve,
        False,
        Finish,
        HOME,
        INIT,
        JUMP,
        MAX,
        NEXT,
        NG,
        NO,
        NONE,
        N_CLOSE,
        Negative,
        No,
        Non,
        None,
        OK,
        OK_END,
        OUT_CANCEL,
        OUT_NORMAL,
        OUT_OK,
        Other,
        Positive,
        RESULT_OK,
        RESULT_YES,
        RETRY,
        RETURN,
        RIGHT_BUTTON,
        Reserve,
        SELECT_CANCEL,
        SUB_WINDOW,
        SUCCESSED,
        Selected03,
        Sellect,
        THIRD_BUTTON,
        T_CLOSE,
        True,
        Unknown,
        UserChanged,
        YES,
        Yes
    }
}
