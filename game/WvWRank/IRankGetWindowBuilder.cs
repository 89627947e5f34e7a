/*
 * Build steps for a RankGetWindow: the register manager, ranks, my rank info, crystal, a close
 * command, a help book element, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WvWRank
{
    public interface IRankGetWindowBuilder
    {
        void CreateWindow();
        void SetRankRegisterManager();
        void SetRanks();
        void SetMyRankInfo();
        void SetCrystal();
        void SetCloseButtonCommand();
        void SetHelpBookElement();
        RankGetWindow GetWindow();
    }
}
