/*
 * Holds one guardian's stats (atk, cri, def, matk, mdef, mhp, exp), its mob_no, uid and
 * status_text, and whether it is appointed, in taking_state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public struct GuardianData
{
    public int atk;
    public int cri;
    public int def;
    public int exp;
    public int matk;
    public int mdef;
    public int mhp;
    public int mob_no;
    public string status_text;
    public GuardianData.TAKING_STATE taking_state;
    public long uid;
    public enum TAKING_STATE
    {
        NOT_EMPLOYMENT,
        /// <summary>The guild's appointed guardian (one at a time).</summary>
        EMPLOYMENT
    }
}
