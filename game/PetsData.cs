using System;
using System.Collections.Generic;
using System.Linq;

public class PetsData : DatTable<PetsElement>
{
    /// <summary>The pet a pet evolves into: the next pet number, one rank higher (null: it evolves no further).</summary>
    public PetsElement FindNextRankPet(PetsElement pet) { return elements.FirstOrDefault(e => e.pet_no == pet.pet_no + 1 && e.rank == pet.rank + 1); }
    public PetsElement find(int pet_no) { return FindRow(pet_no); }
}
