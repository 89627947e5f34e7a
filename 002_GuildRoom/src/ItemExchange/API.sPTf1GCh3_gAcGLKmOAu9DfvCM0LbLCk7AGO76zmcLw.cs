using MasterData;
using OperationEvent;
using QuestMain;
using UnityEngine;
namespace ItemExchange
{
    public interface IOperationFactory
    {
        ICategoryListAcquisition CreateCategoryListAcquisition();
        IItemListAcquisition CreateItemListAcquisition();
        IItemExchangeManager CreateItemExchangeManager();
    }
}
