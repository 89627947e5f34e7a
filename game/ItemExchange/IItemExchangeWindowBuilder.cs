/*
 * Builder steps for an ItemExchangeWindow: CreateWindow, one Set call per part, and GetWindow,
 * which returns the built window.
 */
using UnityEngine;
namespace ItemExchange
{
    public interface IItemExchangeWindowBuilder
    {
        void CreateWindow();
        void SetItemListAcquisition();
        void SetItemExchangeManager();
        void SetTitleText();
        void SetCategories();
        void SetCloseButtonCommand();
        void SetHelpBookElement();
        ItemExchangeWindow GetWindow();
    }
}
