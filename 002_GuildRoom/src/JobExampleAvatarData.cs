using System;
using System.Collections.Generic;
using System.Linq;

public class JobExampleAvatarData
{
    public void Dispose() {  }
    public void Find(byte a0) {  }
}
