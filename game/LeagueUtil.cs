/*
 * League (ranked PvP / GvG) helpers: whether league mode is on for players and for guilds (the
 * server's constants), the ranking a ranking request asks for, and the sprite of a league rank.
 */
public static class LeagueUtil
{
    public enum RankingType
    {
        Individual = 1,
        Guild = 2,
    }

    public static bool IsEnableLeagueMode()
    {
        return GameConstants.LEAGUE_MODE_ENABLE != 0;
    }

    public static bool IsEnableGvGLeagueMode()
    {
        return GameConstants.GVG_LEAGUE_MODE_ENABLE != 0;
    }

    /// <summary>Shows rank's sprite ("league_rank_<rank>") on sprite; rank 0 hides it.</summary>
    public static void SetRankSprite(UISprite sprite, int rank)
    {
        if (sprite == null)
        {
            return;
        }
        sprite.enabled = rank > 0;
        if (rank > 0)
        {
            sprite.spriteName = "league_rank_" + rank;
        }
    }
}
