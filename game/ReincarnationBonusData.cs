/*
 * Holds no data, and its Dispose method has an empty body, so calling it has no effect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ReincarnationBonusData
{
    public void Dispose() {  }
}
