/*
 * IsExcludeSkill answers false for any skill; dispose does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SkillCoolTimeReduceExcludeData
{
    public bool IsExcludeSkill(object a0) {  return default; }
    public void dispose() {  }
}
