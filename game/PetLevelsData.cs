/*
 * Pet level rows, looked up by experience table number and level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetLevelsData : DatTable<PetLevelsElement>
{
    public PetLevelsElement find(object exp_table_no, short level) { return FindRow(exp_table_no, level); }
}
