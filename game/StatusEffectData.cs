/*
 * Status effect data whose Add and Delete each take a string and a number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class StatusEffectData
{
    public void Add(string a0, int a1, bool a2, float a3 = default) {  }
    public void Delete(string a0, int a1) {  }
}
