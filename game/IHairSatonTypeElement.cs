/*
 * Declares an element of four settable integers: ID, ItemNo, ItemCount and Price.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public interface IHairSatonTypeElement
{
    int ID { get; set; }
    int ItemCount { get; set; }
    int ItemNo { get; set; }
    int Price { get; set; }
}
