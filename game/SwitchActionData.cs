/*
 * Switch action data that exposes only a dispose call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SwitchActionData
{
    public void dispose() {  }
}
