/*
 * One ranked player in PvpTotalRankingResponsePacket.infoS; job_no and rankingRank are untyped
 * arrays whose elements may be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct PvpTotalRanking
{
    public int character_no;
    public object?[] job_no;
    public int league_rank;
    public bool league_response;
    public int level;
    public string name;
    public int pvp_point;
    public object?[] rankingRank;
}
