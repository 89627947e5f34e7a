/*
 * One PetFoodItemData row: food item, the pet eating it, experience.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PetFoodItemElement
{
    public int item_no;
    public int pet_no;
    public int exp;
}
