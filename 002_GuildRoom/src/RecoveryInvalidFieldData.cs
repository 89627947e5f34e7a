using System;
using System.Collections.Generic;
using System.Linq;

public class RecoveryInvalidFieldData
{
    public void find(int a0) {  }
}
