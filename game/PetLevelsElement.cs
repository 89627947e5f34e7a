/*
 * One PetLevelsData row, holding only a total_exp value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetLevelsElement
{
    public int total_exp;
}
