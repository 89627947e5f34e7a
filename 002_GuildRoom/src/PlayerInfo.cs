using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerInfo
{
    public int BodyColor;
    public int EquipBottom;
    public int EquipCap;
    public int EquipTop;
    public int EquipWeapon1;
    public int EquipWeapon2;
    public int Face;
    public int HairColor;
    public int HairStyle;
    public int PlayerNo;
    public void SetInfo(ChrAvatar2ResponsePacket a0) {  }
    public int SexNo;
    public int avatarAccessoryA_no;
    public int avatarAccessoryB_no;
    public int avatarAccessoryC_no;
    public int avatarAccessoryD_no;
    public int avatarBottoms_no;
    public int avatarHead_no;
    public int avatarLeftweapon_no;
    public int avatarRightweapon_no;
    public int avatarTops_no;
    public int mapNo;
}
