using System;
using System.Collections.Generic;
using System.Linq;

public class PetsData : DatTable<PetsElement>
{
    /// <summary>The pet a pet evolves into: the next pet number, one rank higher (null: it evolves no further).</summary>
    public PetsElement FindNextRankPet(PetsElement a0) { return elements.FirstOrDefault(e => e.pet_no == a0.pet_no + 1 && e.rank == a0.rank + 1); }
    public PetsElement find(int a0) { return FindRow(a0); }
}
