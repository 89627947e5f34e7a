/*
 * UIFactory calls CreateWindow, then the bar and back commands, and then SetRaces.
 */
using UnityEngine;
namespace MobBook
{
    public interface IRaceSelectWindowBuilder
    {
        void CreateWindow();
        void SetRaceBarCommand();
        void SetBackButtonCommand();
        void SetRaces();
        RaceSelectWindow GetWindow();
    }
}
