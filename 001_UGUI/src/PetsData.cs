using System;
using System.Collections.Generic;
using System.Linq;

public class PetsData : DatTable<PetsElement>
{
    public PetsElement FindNextRankPet(PetsElement a0) { return FindRow(a0); }
    public PetsElement find(int a0) { return FindRow(a0); }
}
