/*
 * Build steps for a RankingWindow: pull-down setup, search, job, period and ranking types, list
 * updates, back commands, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PvPRanking
{
    public interface IRankingWindowBuilder
    {
        void CreateWindow();
        void InitPullDown();
        void SetRankingListAcquisition();
        void SetSearchType();
        void SetJobType();
        void SetPeriodType();
        void SetRankingType();
        void SetBackButtonCommand();
        /// <summary>
        /// A separate back-command setter for the league case, next to the general
        /// SetBackButtonCommand.
        /// </summary>
        void SetBackButtonCommandLeagueOnly();
        void UpdateRankingList();
        void DisableRankingTypePullDownButton();
        RankingWindow GetWindow();
    }
}
