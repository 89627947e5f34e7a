/*
 * Table of ItemAstraStockExpElement rows: Find returns FindRow(a0), while GetStockExpPercent
 * always returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ItemAstraStockExpData : DatTable<ItemAstraStockExpElement>
{
    public ItemAstraStockExpElement Find(int a0) { return FindRow(a0); }
    public int GetStockExpPercent(object a0, int a1) {  return default; }
}
