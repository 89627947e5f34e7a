using System;
using System.Collections.Generic;
using System.Linq;

public class JobDefaultSkillData
{
    public void Dispose() {  }
    public void Find(byte a0) {  }
}
