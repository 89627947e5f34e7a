/*
 * Holds one official PvP tournament row. OfficialPvData finds it by tournament_no and filters it
 * two ways: by the tournament period together with shop_no, and by the icon period, with both ends
 * of each period included. The windows show tournament_name, and the schedule window prints the
 * qualifying, final selection and tournament periods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class OfficialPvElement
{
    /// <summary>Whether the tournament limits the level of who may enter.</summary>
    public bool IsLimitSetting() { return limit_level_lower > 0 || limit_level_upper > 0; }
    public bool IsTournament;
    public DateTime finalselection_end_date;
    public int finalselection_rule_no;
    public DateTime finalselection_start_date;
    /// <summary>
    /// Zero in both bounds means no level limit. IsLimitSetting is true once either bound is above
    /// zero, so lower 0 with upper 50 already counts as limited.
    /// </summary>
    public int limit_level_lower;
    public int limit_level_upper;
    public DateTime qualifying_end_date;
    public int qualifying_rule_no;
    public DateTime qualifying_start_date;
    public DateTime tournament_end_date;
    public string tournament_name;
    public int tournament_no;
    public DateTime tournament_start_date;
    public OfficialPvElement.TournamentType tournament_type;
    public enum TournamentType
    {
        ALL4,
        ALL8,
        Character,
        Guild,
        GuildFinal,
        GuildPreliminary,
        GuildPromotion,
        GuildTimeAttack,
        GuildTournament,
        Individual,
        IndividualFinal,
        LargeScale,
        ONLY4,
        ONLY8,
        Ogvg_character,
        Ogvg_guild,
        PersonalPreliminary,
        PersonalPromotion,
        Pseudo,
        TimeAttack,
        Tournament,
        WarAll,
        WarInGuild
    }
    public class BattlePointReward
    {
        public string need_battle_point;
        public int reward_item_no;
        public int reward_item_num;
    }
    public class RankingReward
    {
        public int lank_lower_limit;
        public int lank_upper_limit;
        public int reward_item_no;
        public int reward_item_num;
    }
    /// <summary>The shop (NPC) that takes entries, and when the tournament's icon is shown.</summary>
    public int shop_no;
    public DateTime icon_start_date;
    public DateTime icon_end_date;
}
