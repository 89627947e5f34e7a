/*
 * Lineup row source: Initialize and UpdateStart run as coroutines taking a callback, and
 * FilteringCategory filters by category id.
 */
using System;
using UnityEngine;
namespace ItemExchange
{
    public interface IItemListAcquisition
    {
        LineupBar.BarMetaData[] items { get; }

        Coroutine Initialize(Action dst);

        void FilteringCategory(int category_id);

        Coroutine UpdateStart(Action dst);
    }
}
