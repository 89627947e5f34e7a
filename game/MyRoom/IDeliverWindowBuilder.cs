/*
 * Builder steps for a DeliverWindow, with GetWindow returning the built window.
 */
using UnityEngine;
namespace MyRoom
{
    public interface IDeliverWindowBuilder
    {
        void CreateWindow();
        void SetDeliverManager();
        void SetDeliverItems();
        void SetCancelButtonCommand();
        DeliverWindow GetWindow();
    }
}
