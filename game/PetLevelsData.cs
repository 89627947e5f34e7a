using System;
using System.Collections.Generic;
using System.Linq;

public class PetLevelsData : DatTable<PetLevelsElement>
{
    public PetLevelsElement find(object a0, short a1) { return FindRow(a0, a1); }
}
