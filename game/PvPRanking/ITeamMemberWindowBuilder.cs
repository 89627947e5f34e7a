/*
 * Build steps for a TeamMemberWindow: team info, a back command, and GetWindow.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PvPRanking
{
    public interface ITeamMemberWindowBuilder
    {
        void CreateWindow();
        void SetTeamInfo();
        void SetBackButtonCommand();
        TeamMemberWindow GetWindow();
    }
}
