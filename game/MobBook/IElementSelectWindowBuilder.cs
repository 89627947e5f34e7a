/*
 * Builder steps for an ElementSelectWindow, with GetWindow returning the built window.
 */
using UnityEngine;
namespace MobBook
{
    public interface IElementSelectWindowBuilder
    {
        void CreateWindow();
        void SetElementBarCommand();
        void SetBackButtonCommand();
        void SetElements();
        ElementSelectWindow GetWindow();
    }
}
