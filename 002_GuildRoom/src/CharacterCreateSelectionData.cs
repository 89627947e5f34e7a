using System;
using System.Collections.Generic;
using System.Linq;

public class CharacterCreateSelectionData
{
    public void GetFaceIdBySex(int a0, int a1) {  }
    public void GetHairIdBySex(int a0, int a1) {  }
    public int[] hairColorList;
    public int[] skinColorList;
}
