using System;
using System.Collections.Generic;
using System.Linq;

public class TutorialTextData
{
    public void Clear() {  }
    public void find(string a0) {  }
}
