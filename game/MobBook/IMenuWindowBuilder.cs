/*
 * UIFactory calls CreateWindow first, then the four command setters; GetWindow returns the built
 * window.
 */
using UnityEngine;
namespace MobBook
{
    public interface IMenuWindowBuilder
    {
        void CreateWindow();
        void SetFieldButtonCommand();
        void SetRaceButtonCommand();
        void SetElementButtonCommand();
        void SetCloseButtonCommand();
        MenuWindow GetWindow();
    }
}
