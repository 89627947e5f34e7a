using System;
using System.Collections.Generic;
using System.Linq;

public class GuildRankUpData
{
    public void Dispose() {  }
    public void find_WordingInfo(int a0, ref string a1, ref int[] a2) {  }
}
