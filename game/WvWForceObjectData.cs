/*
 * Holds no state; its one method, Dispose, takes no arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWForceObjectData
{
    public void Dispose() {  }
}
