/*
 * One collected pet's number, as PetCollectionListingResponse lists it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetCollectionData
{
    public int pet_no;
}
