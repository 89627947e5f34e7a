/*
 * Dispose has an empty body, so calling it any number of times changes no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AvatarRecycle2Data
{
    public void Dispose() {  }
}
