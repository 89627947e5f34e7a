/*
 * Lineup data of the item exchange; its Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemExchangeLineupData
{
    public void Dispose() {  }
}
