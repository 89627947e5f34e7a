using System;
using System.Collections.Generic;
using System.Linq;

public class FieldPortalData
{
    public string[] GetEffectNameArray() {  return default; }
    public void dispose() {  }
}
