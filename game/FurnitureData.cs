/*
 * Furniture table; Find returns the row that FindRow gives for the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FurnitureData : DatTable<FurnitureElement>
{
    public FurnitureElement Find(int a0) { return FindRow(a0); }
}
