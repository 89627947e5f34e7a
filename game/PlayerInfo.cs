/// <summary>A character as the login hands it on: its number, name and field from the character list, its looks and gear from its avatar.</summary>
public struct PlayerInfo
{
	public int PlayerNo;
	public string CharaName;
	public int mapNo;

	public int SexNo;
	public int Face;
	public int HairStyle;
	public int HairColor;
	public int BodyColor;

	public int EquipWeapon1;
	public int EquipWeapon2;
	public int EquipTop;
	public int EquipBottom;
	public int EquipCap;

	public int avatarHead_no;
	public int avatarTops_no;
	public int avatarBottoms_no;
	public int avatarRightweapon_no;
	public int avatarLeftweapon_no;
	public int avatarAccessoryA_no;
	public int avatarAccessoryB_no;
	public int avatarAccessoryC_no;
	public int avatarAccessoryD_no;

	/// <summary>Takes the character's number, name and field (0 when it has none yet) from the character list.</summary>
	public void SetInfo(ChrListResponsePacket.LoginCharacterInfo info)
	{
		PlayerNo = info.inCharaNo;
		CharaName = info.inCharaName;
		mapNo = info.inFieldNo ?? 0;
	}

	/// <summary>Takes the character's looks and what it wears from its avatar.</summary>
	public void SetInfo(ChrAvatar2ResponsePacket avatar)
	{
		SexNo = avatar.inSexNo;
		Face = avatar.inFaceNo;
		HairStyle = avatar.inHairType;
		HairColor = avatar.inHairColorNo;
		BodyColor = avatar.inBody_color_no;
		avatarHead_no = avatar.avatarHead_no;
		avatarTops_no = avatar.avatarTops_no;
		avatarBottoms_no = avatar.avatarBottoms_no;
		avatarRightweapon_no = avatar.avatarRightweapon_no;
		avatarLeftweapon_no = avatar.avatarLeftweapon_no;
		avatarAccessoryA_no = avatar.avatarAccessoryA_no;
		avatarAccessoryB_no = avatar.avatarAccessoryB_no;
		avatarAccessoryC_no = avatar.avatarAccessoryC_no;
		avatarAccessoryD_no = avatar.avatarAccessoryD_no;
		EquipWeapon1 = avatar.avatarRightweapon_no;
		EquipWeapon2 = avatar.avatarLeftweapon_no;
		EquipTop = avatar.avatarTops_no;
		EquipBottom = avatar.avatarBottoms_no;
		EquipCap = avatar.avatarHead_no;
	}
}
