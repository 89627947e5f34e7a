using System;
using System.Collections.Generic;
using System.Linq;

public class NpcTextData
{
    public void GetText(int a0, byte a1) {  }
    public void dispose() {  }
}
