/*
 * Holds no state; its one method, Clear, takes no arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWControlObjectMenuData
{
    public void Clear() {  }
}
