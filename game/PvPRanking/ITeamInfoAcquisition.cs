/*
 * Exposes a team name and TeamMemberBar.BarMetaData members, with an UpdateStart coroutine taking
 * a callback.
 */
using System;
using UnityEngine;

namespace PvPRanking
{
    public interface ITeamInfoAcquisition
    {
        TeamMemberBar.BarMetaData[] member_list { get; }
        string name { get; }
        Coroutine UpdateStart(Action dst);
    }
}
