/*
 * A data table of effect rows, looked up by AI skill-set ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AISkillSetData : DatTable<EffectElement>
{
    public List<EffectElement> GetEffectsByAISkillSetIds(string[] a0) { return FindRows(a0); }
}
