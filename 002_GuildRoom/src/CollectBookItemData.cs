using System;
using System.Collections.Generic;
using System.Linq;

public class CollectBookItemData
{
    public void Dispose() {  }
    public void find(int a0) {  }
}
