/*
 * Table of PetCollectsElement rows; AllData returns FindRows called without arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetCollectsData : DatTable<PetCollectsElement>
{
    public List<PetCollectsElement> AllData() { return FindRows(); }
}
