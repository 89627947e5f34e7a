/*
 * Has a write-only exchange id. ExchangeItemStart's callback takes a ServerApiResult and a string.
 */
using System;
using UnityEngine;
namespace ItemExchange
{
    public interface IItemExchangeManager
    {
        int item_exchange_id { set; }

        Coroutine ExchangeItemStart(Action<ServerApiResult, string> dst);
    }
}
