using System;
using System.Collections.Generic;
using System.Linq;

public class SkillData : DatTable<SkillElement>
{
    public SkillItemElement find(string a0, int a1 = default, int a2 = default) {  return default; }
}
