using System;
using System.Collections.Generic;
using System.Linq;

public class SiegeObjectElement
{
    public int Count;
    public int fieldNo;
    public int id;
    public int portalNo;
    public int pos;
    public int rot;
}
