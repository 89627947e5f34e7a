/*
 * One PetCollectsData row, holding only a pet number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetCollectsElement
{
    public int pet_no;
}
