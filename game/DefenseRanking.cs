/*
 * Ranking type whose CharaInfo keeps character number, job, level and name as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class DefenseRanking
{
    public class CharaInfo
    {
        public string character_no;
        public string job_no;
        public string level;
        public string name;
    }
}
