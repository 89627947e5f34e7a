using System.Collections.Generic;

/// <summary>
/// What the character creation offers: the faces and hair styles of each sex (the Facetypes and Hairtypes tables)
/// and the skin and hair colours (the SkinRGBs and HairRGBs tables), by their ids.
/// </summary>
public class CharacterCreateSelectionData
{
	/// <summary>The id of the index-th face of a sex, or 0 when there is none.</summary>
	public int GetFaceIdBySex(int sex, int index)
	{
		return GetIdBySex(GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList, sex, index);
	}

	/// <summary>The id of the index-th hair style of a sex, or 0 when there is none.</summary>
	public int GetHairIdBySex(int sex, int index)
	{
		return GetIdBySex(GlobalResources.GLOBAL_RESOURCES.charaHairTypeList, sex, index);
	}

	public int[] skinColorList { get { return ColorIds(GlobalResources.GLOBAL_RESOURCES.charaSkinColorList); } }

	public int[] hairColorList { get { return ColorIds(GlobalResources.GLOBAL_RESOURCES.charaHairColorList); } }

	static int GetIdBySex(CharactorPartsData parts, int sex, int index)
	{
		var ofSex = System.Array.FindAll(parts.elements, p => p.sex == sex);
		return index >= 0 && index < ofSex.Length ? ofSex[index].id : 0;
	}

	static int[] ColorIds(CharactorColorData colors)
	{
		return System.Array.ConvertAll(colors.elements, c => c.id);
	}
}
