/*
 * Builder steps for a MobListWindow, with GetWindow returning the result.
 */
using UnityEngine;
namespace MobBook
{
    public interface IMobListWindowBuilder
    {
        void CreateWindow();
        void SetLeftTitleText();
        void SetMobs();
        void SetBackButtonCommand();
        MobListWindow GetWindow();
    }
}
