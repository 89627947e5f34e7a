/*
 * WvW rank data with a Clear and two int-keyed yes/no queries, IsDefault and IsExist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class WvWRankData
{
    public void Clear() {  }
    public bool IsDefault(int a0) {  return default; }
    public bool IsExist(int a0) {  return default; }
}
