/*
 * One salon face entry, with its ID, face_type_id, price, item number and count, and clear_quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class HairSalonFaceListElement : IHairSatonTypeElement
{
    public int clear_quest;
    public int face_type_id;
    public int ID { get; set; }
    public int ItemCount { get; set; }
    public int ItemNo { get; set; }
    public int Price { get; set; }
}
