/*
 * One facility record: facility_no with a 64-bit exp_long value.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class FacilityData
{
    public long exp_long;
    public int facility_no;
}
