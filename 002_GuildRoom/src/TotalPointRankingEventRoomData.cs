using System;
using System.Collections.Generic;
using System.Linq;

public class TotalPointRankingEventRoomData
{
    public void find(int a0) {  }
}
