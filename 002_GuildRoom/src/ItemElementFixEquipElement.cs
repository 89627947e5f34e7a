using System;
using System.Collections.Generic;
using System.Linq;

public class ItemElementFixEquipElement
{
    public string GetElementIconPath() {  return default; }
}
