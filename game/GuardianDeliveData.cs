/*
 * Plain data holder with three integer fields: amout, guardian and item_no.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class GuardianDeliveData
{
    public int amout;
    public int guardian;
    public int item_no;
}
