/*
 * Initialize takes a shop number, and the title text and categories are read-only.
 */
using UnityEngine;
namespace ItemExchange
{
    public interface ICategoryListAcquisition
    {
        string title_text { get; }

        CategoryBar.BarMetaData[] categories { get; }

        void Initialize(int shop_no);
    }
}
