using System;
using System.Collections.Generic;
using System.Linq;

public class GuildGuardianFacilityExpElement
{
    public int GetExp(object a0) {  return default; }
    public int item_no;
}
