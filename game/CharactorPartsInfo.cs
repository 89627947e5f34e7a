/*
 * One parts table row: id, name, sex, and a resource number and path.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class CharactorPartsInfo
{
    public int id;
    public string name;
    public long resourceId;
    public string resourcePath;
    public int sex;
}
