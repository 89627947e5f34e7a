/*
 * Holds the final_flg and possTimes values of the GvG table answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class OGvGGetAffTableData
{
    public int final_flg;
    public int possTimes;
}
