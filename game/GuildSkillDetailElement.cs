/*
 * Holds a nested Help class of int constants, here only MemberMax.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildSkillDetailElement
{
    public static class Help
    {
        public const int MemberMax = 0;
    }
}
