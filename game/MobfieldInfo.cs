/*
 * Plain data for one field: channel, connection status percent and field number, as listed in
 * MobfieldInfoRespons.infoS.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class MobfieldInfo
{
    public int channel;
    public int connection_status_percent;
    public int field_no;
}
