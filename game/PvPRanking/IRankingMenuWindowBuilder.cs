/*
 * Build steps for a RankingMenuWindow: one button command for each ranking type, close, a help
 * book element, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PvPRanking
{
    public interface IRankingMenuWindowBuilder
    {
        void CreateWindow();
        void SetPvPRankingButtonCommand();
        void SetGvGRankingButtonCommand();
        void SetLeagueRankingButtonCommand();
        void SetCloseButtonCommand();
        void SetHelpBookElement();
        RankingMenuWindow GetWindow();
    }
}
