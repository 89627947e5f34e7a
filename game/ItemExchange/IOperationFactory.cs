/*
 * Creates the category list source, item list source and exchange manager that the item exchange
 * code works with.
 */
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
