using System;
using System.Collections.Generic;
using System.Linq;

public class WvWFieldData : DatTable<WvWFieldInfo>
{
    public int GetLobbyRoomFieldNo(int a0) {  return default; }
    public bool IsAffectedByCoreField(int a0) {  return default; }
}
