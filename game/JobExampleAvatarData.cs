/*
 * Table of example avatar rows, looked up with a byte key through FindRow.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class JobExampleAvatarData : DatTable<JobExampleAvatarElement>
{
    public JobExampleAvatarElement Find(byte a0) { return FindRow(a0); }
}
