/*
 * Holds an avatar's appearance as two parallel sets of values: the item or type numbers used by
 * game data (the *_org fields), and the long part IDs and colors derived from them for model
 * loading. Each constructor that takes arguments fills the numbers from raw arguments, a
 * deleted-character record or a PlayerInfo, then calls SetFromIds. SetFromIds resolves every slot
 * through GlobalResources lookups and AvatarDisplayUtil.PartIdFromName. Later equipment changes go
 * through SetEquipItemId, which stores the number and re-derives only that slot. Part-ID
 * conversion needs CreateStaticMember to have loaded the symbol tables first, and all resolution
 * needs GlobalResources loaded.
 */
using System;
using UnityEngine;

public class AvatarDisplay : ICloneable
{
	/// <summary>
	/// Passed to GetModelName and to the AvatarUtilBase defaults, where 0 picks the first branch
	/// and any other value picks the second.
	/// </summary>
	public	int		sex_no;
	/// <summary>
	/// Derived part IDs used for display. SetFromIds or SetEquipItemFromId recompute them from the
	/// matching *_org number, so a value written here directly is replaced on the next resolution.
	/// </summary>
	public long    face_id;
	public long    hair_id;
	public long    head_id;
	public long    tops_id;
	public long    bottoms_id;
	/// <summary>
	/// Resolved from body_color_id_org through charaSkinColorList; hair_color is resolved the same
	/// way through charaHairColorList.
	/// </summary>
	public Color    body_color;
	public Color    hair_color;
	public	long	rightweapon_id;
	public	long	leftweapon_id;
	public long    acce1_id;
	public long    acce2_id;
	public long    acce3_id;
	public long    acce4_id;
	/// <summary>
	/// Source numbers: item numbers for the equipment slots, and list ids for face, hair and the
	/// two colors. These are the inputs from which the fields above are computed.
	/// </summary>
	public int		face_id_org;
	public int		hair_id_org;
	public int    head_id_org;
	public int    tops_id_org;
	public int    bottoms_id_org;
	public int    body_color_id_org;
	public int    hair_color_id_org;
	public int	rightweapon_id_org;
	public int	leftweapon_id_org;
	public int    acce1_id_org;
	public int    acce2_id_org;
	public int    acce3_id_org;
	public int    acce4_id_org;
    /// <summary>
    /// No method here reads tag; set does not copy it, while Clone does.
    /// </summary>
    public string tag;
    public bool isPrevModel;	// 公開設定用


	/// <summary>
	/// Leaves sex_no, every *_org number, head_id, leftweapon_id and the accessory IDs at their
	/// zero defaults and does not call SetFromIds, so nothing is resolved until a slot is set.
	/// </summary>
	public AvatarDisplay()
    {
        this.face_id = 0;
        this.hair_id = 0;
        this.tops_id = 0;
        this.bottoms_id = 0;
        this.rightweapon_id = 0;
		this.body_color = Color.white;
		this.hair_color = Color.white;
		this.isPrevModel = false;
	}
	public AvatarDisplay(
					int inSex_no,
										int		inFace_no,
										int		inHair_no,
										int    inHead_no,
										int    inTops_no,
										int    inBottoms_no,
										int    inBody_color_no,
										int    inHair_color_no,
										int		inRightWeapon_no,
										int		inLeftWeapon_no,
										int    acc1_no,
										int    acc2_no,
										int    acc3_no,
										int    acc4_no
										)
	{
		sex_no = inSex_no;
		face_id_org = inFace_no;
		hair_id_org = inHair_no;
		body_color_id_org = inBody_color_no;
		hair_color_id_org = inHair_color_no;
		head_id_org = inHead_no;
		tops_id_org = inTops_no;
		bottoms_id_org = inBottoms_no;
		rightweapon_id_org = inRightWeapon_no;
		leftweapon_id_org = inLeftWeapon_no;
		acce1_id_org = acc1_no;
		acce2_id_org = acc2_no;
		acce3_id_org = acc3_no;
		acce4_id_org = acc4_no;

		// Must come after every *_org field is assigned, since SetFromIds reads each of them.
		SetFromIds();
	}

	public	AvatarDisplay(ref DeleteChrListResponse.DeleteCharacterInfo info)
	{
		sex_no = info.sex_no;
		face_id_org = info.face_no;
		hair_id_org = info.hair_no;
		body_color_id_org = info.body_color_no;
		hair_color_id_org = info.hair_color_no;
		// A non-zero avatar appearance number overrides the equipped item for that slot; for
		// example avatarHead_no 0 with head_no 5 stores 5. Accessories have no equipped fallback.
		head_id_org = (info.avatarHead_no != 0)? info.avatarHead_no: info.head_no;
		tops_id_org = (info.avatarTops_no != 0)? info.avatarTops_no: info.tops_no;
		bottoms_id_org = (info.avatarBottoms_no != 0)? info.avatarBottoms_no: info.bottoms_no;
		rightweapon_id_org = (info.avatarRightweapon_no != 0)? info.avatarRightweapon_no: info.rightweapon_no;
		leftweapon_id_org = (info.avatarLeftweapon_no != 0)? info.avatarLeftweapon_no: info.leftweapon_no;
		acce1_id_org = info.avatarAccessoryA_no;
		acce2_id_org = info.avatarAccessoryB_no;
		acce3_id_org = info.avatarAccessoryC_no;
		acce4_id_org = info.avatarAccessoryD_no;

		SetFromIds();
	}

	public	AvatarDisplay(PlayerInfo	playerInfo)
	{
		// Same rule as the deleted-character constructor: a non-zero avatar number wins, otherwise
		// the equipped item number is used.
		rightweapon_id_org = (playerInfo.avatarRightweapon_no != 0)? playerInfo.avatarRightweapon_no: playerInfo.EquipWeapon1;
		leftweapon_id_org = (playerInfo.avatarLeftweapon_no != 0)? playerInfo.avatarLeftweapon_no: playerInfo.EquipWeapon2;
		head_id_org = (playerInfo.avatarHead_no != 0)? playerInfo.avatarHead_no: playerInfo.EquipCap;
		tops_id_org = (playerInfo.avatarTops_no != 0)? playerInfo.avatarTops_no: playerInfo.EquipTop;
		bottoms_id_org = (playerInfo.avatarBottoms_no != 0)? playerInfo.avatarBottoms_no: playerInfo.EquipBottom;
		sex_no = playerInfo.SexNo;
		face_id_org = playerInfo.Face;
		hair_id_org = playerInfo.HairStyle;
		body_color_id_org = playerInfo.BodyColor;
		hair_color_id_org = playerInfo.HairColor;
		acce1_id_org = playerInfo.avatarAccessoryA_no;
		acce2_id_org = playerInfo.avatarAccessoryB_no;
		acce3_id_org = playerInfo.avatarAccessoryC_no;
		acce4_id_org = playerInfo.avatarAccessoryD_no;

		SetFromIds();
	}

	/// <summary>
	/// Starts from the category number of the first weaponCategoryData element and replaces it with
	/// the right-hand item's itemsubKind when itemData.find returns an element; the left hand is
	/// not consulted.
	/// </summary>
	public byte GetWeaponCategory()
	{
		byte weaponCategory = GlobalResources.GLOBAL_RESOURCES.weaponCategoryData.elements[0].weaponCategoryNo;
		ItemElement	itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rightweapon_id_org);
		if(itemElement != null)
			weaponCategory = itemElement.itemsubKind;
		return weaponCategory;
	}
	public void SetFromIds()
	{
		// Equipment slots are resolved first, then face and hair types, then the two colors.
		SetEquipItemFromId(EquipSite.Head);
		SetEquipItemFromId(EquipSite.Tops);
		SetEquipItemFromId(EquipSite.Bottoms);
		SetEquipItemFromId(EquipSite.RightHand);
		SetEquipItemFromId(EquipSite.LeftHand);
		SetEquipItemFromId(EquipSite.Accessory1);
		SetEquipItemFromId(EquipSite.Accessory2);
		SetEquipItemFromId(EquipSite.Accessory3);
		SetEquipItemFromId(EquipSite.Accessory4);

		int faceIndex = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.FindIndex(
							delegate(CharactorPartsInfo part)
							{
								return (part.id == face_id_org);
							});
		// An unknown face id falls back to the default face for sex_no; if that is also missing,
		// face_id keeps the value it already had. Hair follows the same rule below.
		if(faceIndex < 0)
			faceIndex = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.FindIndex(
								delegate(CharactorPartsInfo part)
								{
									return (part.id == AvatarUtilBase.GetDefaultFaceId(sex_no));
								});
		if(faceIndex >= 0)
			face_id = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList[faceIndex].resourceId;
		int hairModelIndex = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.FindIndex(
								delegate(CharactorPartsInfo part)
								{
									return (part.id == hair_id_org);
								});
		if(hairModelIndex < 0)
			hairModelIndex = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.FindIndex(
								delegate(CharactorPartsInfo part)
								{
									return (part.id == AvatarUtilBase.GetDefaultHairId(sex_no));
								});
		if(hairModelIndex >= 0)
			hair_id = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList[hairModelIndex].resourceId;
		int skinColorIndex = GlobalResources.GLOBAL_RESOURCES.charaSkinColorList.FindIndex(
								delegate(CharactorColorInfo colorInfo)
								{
									return (colorInfo.id == body_color_id_org);
								});
		// Unlike face and hair, an unmatched color falls back to the first list entry, so both
		// color lists must be non-empty or the indexing throws.
		body_color = GlobalResources.GLOBAL_RESOURCES.charaSkinColorList[((skinColorIndex >= 0)? skinColorIndex: 0)].color;
		int hairColorIndex = GlobalResources.GLOBAL_RESOURCES.charaHairColorList.FindIndex(
								delegate(CharactorColorInfo colorInfo)
								{
									return (colorInfo.id == hair_color_id_org);
								});
		hair_color = GlobalResources.GLOBAL_RESOURCES.charaHairColorList[((hairColorIndex >= 0)? hairColorIndex: 0)].color;
	}

	/// <summary>
	/// Resolves one slot: asks itemData for the model names of the slot's item number for this sex,
	/// takes the first, and converts it to a part ID. A null name gives part ID 0 for head, weapons
	/// and accessories, while tops and bottoms fall back to the novice defaults.
	/// </summary>
	private void	SetEquipItemFromId(EquipSite eqSite)
	{
		ItemData	itemData = GlobalResources.GLOBAL_RESOURCES.itemData;

		switch(eqSite)
		{
			case EquipSite.Head:
			{
				string[]	modelNames = itemData.GetModelName(head_id_org, sex_no);
				string		modelName = (modelNames != null)? modelNames[0]: null;
				head_id = AvatarDisplay.PartIdFromName(modelName);
				break;
			}
			case EquipSite.Tops:
			{
				string[]	modelNames = itemData.GetModelName(tops_id_org, sex_no);
				string		modelName = (modelNames != null)? modelNames[0]: null;
				if(modelName == null)
					tops_id = AvatarUtilBase.GetDefaultTopsId(sex_no);										//	モデルが存在しない場合はデフォルトの装備を見せる
				else
					tops_id = AvatarDisplay.PartIdFromName(modelName);
				break;
			}
			case EquipSite.Bottoms:
			{
				string[]	modelNames = itemData.GetModelName(bottoms_id_org, sex_no);
				string		modelName = (modelNames != null)? modelNames[0]: null;
				if(modelName == null)
					bottoms_id = AvatarUtilBase.GetDefaultBottomsId(sex_no);								//	モデルが存在しない場合はデフォルトの装備を見せる
				else
					bottoms_id = AvatarDisplay.PartIdFromName(modelName);
				break;
			}
			case EquipSite.RightHand:
			{
				string[]	modelNames = itemData.GetModelName(rightweapon_id_org, sex_no);
				string		modelName = (modelNames != null)? modelNames[0]: null;
				rightweapon_id = AvatarDisplay.PartIdFromName(modelName);
				break;
			}
			case EquipSite.LeftHand:
			{
				string[]	modelNames = itemData.GetModelName(leftweapon_id_org, sex_no);
				string		modelName = (modelNames != null)? modelNames[0]: null;
				leftweapon_id = AvatarDisplay.PartIdFromName(modelName);
				break;
			}
			case EquipSite.Accessory1:
				acce1_id = GetAccessoryID(acce1_id_org, sex_no, itemData);
				break;
			case EquipSite.Accessory2:
				acce2_id = GetAccessoryID(acce2_id_org, sex_no, itemData);
				break;
			case EquipSite.Accessory3:
				acce3_id = GetAccessoryID(acce3_id_org, sex_no, itemData);
				break;
			case EquipSite.Accessory4:
				acce4_id = GetAccessoryID(acce4_id_org, sex_no, itemData);
				break;
		}
	}

	/// <summary>
	/// Returns 0 when there is no model list, otherwise the part ID of the first model name.
	/// </summary>
	private long GetAccessoryID(int originalId, int sexNo, ItemData itemData)
	{
		string[]	modelNames = itemData.GetModelName(originalId, sexNo);
		string		modelName = (modelNames != null)? modelNames[0]: null;
		if(modelNames == null)
			return 0;
		return AvatarDisplay.PartIdFromName(modelNames[0]);
	}

	/// <summary>
	/// Stores the item number for one slot, then re-derives only that slot's part ID at the end.
	/// </summary>
	public void	SetEquipItemId(int itemId, EquipSite eqSite)
	{
		switch(eqSite)
		{
			case EquipSite.Head:
				head_id_org = itemId;
				break;
			case EquipSite.Tops:
				tops_id_org = itemId;
				break;
			case EquipSite.Bottoms:
				bottoms_id_org = itemId;
				break;
			case EquipSite.RightHand:
				rightweapon_id_org = itemId;
				//	右手が両手持ち武器の場合は左手を外す処理
				if((leftweapon_id_org != 0)&&(rightweapon_id_org != 0))
				{
					ItemElement itemElement = GlobalResources.GLOBAL_RESOURCES.itemData.find(rightweapon_id_org);
					if(ItemData.IsTwoHanded(itemElement) != false)
					{
						leftweapon_id_org = 0;
						// Re-derives the left part ID here, because the final call below only
						// refreshes the right hand.
						SetEquipItemFromId(EquipSite.LeftHand);
					}
				}
				break;
			case EquipSite.LeftHand:
				leftweapon_id_org = itemId;
				break;
			case EquipSite.Accessory1:
				acce1_id_org = itemId;
				break;
			case EquipSite.Accessory2:
				acce2_id_org = itemId;
				break;
			case EquipSite.Accessory3:
				acce3_id_org = itemId;
				break;
			case EquipSite.Accessory4:
				acce4_id_org = itemId;
				break;
		}
		SetEquipItemFromId(eqSite);
	}
	//	装備品の変更
	public void	SetEquipItemIds(
										int		   inHead_no,
										int		   inTops_no,
										int		   inBottoms_no,
										int		   inRightWeapon_no,
										int		   inLeftWeapon_no,
										int		   inAcce1_no,
										int		   inAcce2_no,
										int		   inAcce3_no,
										int		   inAcce4_no
										)
	{
		// Order matters: the right hand is set before the left, so the left number passed here is
		// what the left hand ends with, even when the right weapon is two-handed.
		SetEquipItemId(inHead_no ,EquipSite.Head);
		SetEquipItemId(inTops_no ,EquipSite.Tops);
		SetEquipItemId(inBottoms_no ,EquipSite.Bottoms);
		SetEquipItemId(inRightWeapon_no ,EquipSite.RightHand);
		SetEquipItemId(inLeftWeapon_no,EquipSite.LeftHand);
		SetEquipItemId(inAcce1_no ,EquipSite.Accessory1);
		SetEquipItemId(inAcce2_no ,EquipSite.Accessory2);
		SetEquipItemId(inAcce3_no ,EquipSite.Accessory3);
		SetEquipItemId(inAcce4_no ,EquipSite.Accessory4);
	}

	public static AvatarDisplay CreateNull()
	{
		// The result has zero part IDs, zero source numbers and white colors, and nothing is
		// resolved from game data.
		return new AvatarDisplay()
		{
			face_id = 0,
			hair_id = 0,
			head_id = 0,
			tops_id = 0,
			bottoms_id = 0,
			rightweapon_id = 0,
			leftweapon_id = 0,
		};
	}

	//Clone
	public object Clone()
	{
		// A shallow copy gives an independent instance, since every field is a value type or a
		// string.
		return (MemberwiseClone());
	}

	//代入演算子
	public void set(AvatarDisplay x)
	{
		// Copies derived and source fields alike, so the target needs no SetFromIds call
		// afterwards; tag is the one field left out.
		sex_no = x.sex_no;
		face_id = x.face_id;				//顔
		hair_id = x.hair_id;					//髪型
		head_id = x.head_id;					//頭
		tops_id = x.tops_id;					//トップス
		bottoms_id = x.bottoms_id;			//ボトムス
		body_color = x.body_color;			//体の色
		hair_color = x.hair_color;			//髪型の色
		rightweapon_id = x.rightweapon_id;			//右手持ち
		leftweapon_id = x.leftweapon_id;			//左手持ち
		acce1_id = x.acce1_id;				//アクセサリ1
		acce2_id = x.acce2_id;				//アクセサリ2
		acce3_id = x.acce3_id;				//アクセサリ3
		acce4_id = x.acce4_id;				//アクセサリ4
		face_id_org = x.face_id_org;				//顔
		hair_id_org = x.hair_id_org;					//髪型
		head_id_org = x.head_id_org;					//頭
		tops_id_org = x.tops_id_org;					//トップス
		bottoms_id_org = x.bottoms_id_org;			//ボトムス
		body_color_id_org = x.body_color_id_org;			//体の色
		hair_color_id_org = x.hair_color_id_org;			//髪型の色
		rightweapon_id_org = x.rightweapon_id_org;			//右手持ち
		leftweapon_id_org = x.leftweapon_id_org;			//左手持ち
		acce1_id_org = x.acce1_id_org;				//アクセサリ1
		acce2_id_org = x.acce2_id_org;				//アクセサリ2
		acce3_id_org = x.acce3_id_org;				//アクセサリ3
		acce4_id_org = x.acce4_id_org;				//アクセサリ4
        isPrevModel = x.isPrevModel;
	}

	// 各シンボルの文字列からインデックスを取る用にメンバをセットしていく関数
	public static void CreateStaticMember(
		AvatarSymbolData avatarSymbolData
		)
	{
		// Must run before any part-ID conversion; later calls do not replace tables that are
		// already set.
		AvatarDisplayUtil.SetSymbolData(avatarSymbolData);
	}

	// PartID -> ModelNameに変換
	public static string PartIdToName(long id)
	{
		return AvatarDisplayUtil.PartIdToName(id);
	}

	// ModelName-> PartIDに変換
	public static long PartIdFromName(string name)
	{
		// Returns 0 for a null name.
		return AvatarDisplayUtil.PartIdFromName(name);
	}
	public	static string	GetHairModelPath(int hairtypeNo)
	{
		return	AvatarDisplayUtil.GetHairModelPath(hairtypeNo);
	}

	public	static string	GetFaceModelPath(int facetypeNo)
	{
		return	AvatarDisplayUtil.GetFaceModelPath(facetypeNo);
	}
}
