/*
 * Converts between model asset names and packed numeric part IDs, and looks up face and hair model
 * paths. A part ID packs decimal fields, each scaled by its coefficient: the number in the low
 * five digits, a sex index, a job or weapon index, the part site and an optional color letter.
 * Both directions index the static symbol arrays, which SetSymbolData must fill before either
 * conversion runs. PartIdToName builds a name from an ID, and PartIdFromName parses a name's
 * suffix and tokens back into an ID.
 */
using System;
using UnityEngine;


// IDを文字列にしたりするツール
public class AvatarDisplayUtil
{
	// モデルの部位
	private enum PartSite
	{
		/// <summary>
		/// These values are stored in the site field of a part ID, so renumbering them changes the
		/// meaning of existing IDs.
		/// </summary>
		Face = 1,
		Hair = 2,
		Tops = 3,
		Bottoms = 4,
		Weapon = 5,
		Cap1 = 6,
		Cap2 = 7,
		Cap = 8,
		Glasses = 9,
		Mask1 = 10,
		Mask2 = 11,
		Mask3 = 12,
		Inner = 13,
	}

    // partIdのパラメータのデータが含まれている範囲
    public const long kSexCoefficient = 100000;
    /// <summary>
    /// Job and weapon indices share this digit position, both here and in the divisors below.
    /// </summary>
    public const long kJobCoefficient = 1000000;
    public const long kWepCoefficient = 1000000;
	public const long kSiteCoefficient = (long)100000000;
	public const long kColCoefficient = (long)10000000000;
	public const long kLowQualityCoefficient = (long)100000000000;
	
	// modelNameから数値を抽出するときに使用するディバイダ
	public const long kSubDivisor = 100000;
	public const long kSexDivisor = 10;
	public const long kJobDivisor = 100;
	public const long kWepDivisor = 100;
	public const long kSiteDivisor = 100;
	public const long kColDivisor = 10;

	// 各シンボルの文字列
	static string[] m_SiteSymS = null;
	static string[] m_SexSymS = null;
	static string[] m_JobSymS = null;
	static string[] m_WepSymS = null;

	public static void SetSymbolData(
		AvatarSymbolData avatarSymbolData
		)
	{
		// Each table is filled only while it is still null, so the first symbol data supplied
		// stays in use.
		if (m_SiteSymS == null)
		m_SiteSymS = avatarSymbolData.getSiteSymS();
		if (m_SexSymS == null)
		m_SexSymS = avatarSymbolData.getSexSymS();
		if (m_JobSymS == null)
		m_JobSymS = avatarSymbolData.getJobSymS();
		if (m_WepSymS == null)
		m_WepSymS = avatarSymbolData.getWepSymS();
	}

	// PartID -> ModelNameに変換
	public static string PartIdToName(long id)
	{
		// For id 300000012: val = 12, sex = 3000 % 10 = 0, job = wep = 300 % 100 = 0, site = 3
		// (Tops) and col = 0. That gives m_SexSymS[0] + "_tp_" + m_JobSymS[0] + "_0012_tops".
		int val = (int)(id % kSubDivisor);
		int sex = (int)((id / kSexCoefficient) % kSexDivisor);
		int job = (int)((id / kJobCoefficient) % kJobDivisor);
		int wep = (int)((id / kWepCoefficient) % kWepDivisor);
		int site = (int)((id / kSiteCoefficient) % kSiteDivisor);
		int col = (int)((id / kColCoefficient) % kColDivisor);

		string color = "";
		// A color field of 1 appends "_a", 2 appends "_b", and so on; 0 adds nothing.
		if (col > 0)
		{
            char c = (char)('a' + (col - 1));
            color += "_"+c;
		}

		switch (site)
		{
		case (int)PartSite.Face:	return String.Format("{0}_{1:000}_face", m_SexSymS[sex], (int)val);
		case (int)PartSite.Hair:	return String.Format("{0}_{1:000}_hair", m_SexSymS[sex], (int)val);
		case (int)PartSite.Tops:	return String.Format("{0}_tp_{1}_{2:0000}_tops" + color, m_SexSymS[sex], m_JobSymS[job], (int)val);
		case (int)PartSite.Bottoms:	return String.Format("{0}_bt_{1}_{2:0000}_bottoms" + color, m_SexSymS[sex], m_JobSymS[job], (int)val);
		case (int)PartSite.Weapon:	return String.Format("{0}_{1:0000}" + color, m_WepSymS[wep], (int)val);
		case (int)PartSite.Cap1:	return String.Format("{0}_cp_{1:0000}_cap1" + color, m_SexSymS[sex], (int)val);
		case (int)PartSite.Cap2:	return String.Format("{0}_cp_{1:0000}_cap2" + color, m_SexSymS[sex], (int)val);
		case (int)PartSite.Cap:		return String.Format("c_cp_{0:0000}_cap" + color, (int)val);
		case (int)PartSite.Glasses:	return String.Format("c_ac_{0:0000}_acc" + color, (int)val);
		case (int)PartSite.Mask1:	return String.Format("{0}_m1_{1}_{2:0000}_ctb" + color, m_SexSymS[sex], m_JobSymS[job], (int)val);
		case (int)PartSite.Mask2:	return String.Format("{0}_m2_{1}_{2:0000}_ct" + color, m_SexSymS[sex], m_JobSymS[job], (int)val);
		case (int)PartSite.Mask3:	return String.Format("{0}_m3_{1}_{2:0000}_tb" + color, m_SexSymS[sex], m_JobSymS[job], (int)val);
		case (int)PartSite.Inner:	return String.Format("c_ac_{0:0000}_skin" + color, (int)val);
		}
		// An unknown site returns null.
		return null;
	}

	// ModelName -> PartIDに変換
	public static long PartIdFromName(string name)
	{
		// A null name maps to part ID 0.
		if (name == null)
			return 0;

		// ここ以外では最後の_設定で色を判別するが
		// 扱うIDがかぶるときがあるのでここだけは特殊に取る
		name = name.Replace("sd_",String.Empty);
		
		// Tokens are split before the color suffix is cut, and they are counted from the start, so
		// the suffix does not shift their positions.
		string[] names = name.Split('_');

		// val	sex	job	wep	site
		int val;
		string sex, job, wep;
		int site;

		int color = 0;
		int colorpos = name.LastIndexOf("_"); // asset_nameの文頭は不問なのでLastIndex
		// A single character after the last underscore is a color letter: "..._tops_b" gives color
		// 2 and cuts the name to "..._tops".
		if (colorpos == name.Length - 2)
		{
            color = name[name.Length - 1] - 'a' + 1; // col += pattern
			name = name.Substring(0, name.Length - 2); // slice
		}
		if (String.IsNullOrEmpty(name))
		    return 0;
	    colorpos = name.LastIndexOf("_");
        // sliceの結果、"_"が見つからなくなった場合も除外
        if (colorpos == -1)
            return 0;

        // The text from the last underscore picks the site. Each case says which token holds the
        // sex symbol, the job symbol and the number, and fills unused fields with each table's
        // first symbol. A non-numeric number token makes int.Parse throw.
        switch (name.Substring(colorpos))
        {
		case "_face":
			site = (int)PartSite.Face;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[1]);
			break;
		case "_hair":
			site = (int)PartSite.Hair;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[1]);
			break;
		case "_tops":
			site = (int)PartSite.Tops;
			wep = m_WepSymS[0];
			job = names[2];
			sex = names[0];
			val = int.Parse(names[3]);
			break;
		case "_bottoms":
			site = (int)PartSite.Bottoms;
			wep = m_WepSymS[0];
			job = names[2];
			sex = names[0];
			val = int.Parse(names[3]);
			break;
		case "_cap1":
			site = (int)PartSite.Cap1;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[2]);
			break;
		case "_cap2":
			site = (int)PartSite.Cap2;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[2]);
			break;
		case "_cap":
			site = (int)PartSite.Cap;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[2]);
			break;
		case "_acc":
			site = (int)PartSite.Glasses;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[2]);
			break;
		case "_ctb":
			site = (int)PartSite.Mask1;
			wep = m_WepSymS[0];
			job = names[2];
			sex = names[0];
			val = int.Parse(names[3]);
			break;
		case "_ct":
			site = (int)PartSite.Mask2;
			wep = m_WepSymS[0];
			job = names[2];
			sex = names[0];
			val = int.Parse(names[3]);
			break;
		case "_tb":
			site = (int)PartSite.Mask3;
			wep = m_WepSymS[0];
			job = names[2];
			sex = names[0];
			val = int.Parse(names[3]);
			break;
		case "_skin":
			site = (int)PartSite.Inner;
			wep = m_WepSymS[0];
			job = m_JobSymS[0];
			sex = names[0];
			val = int.Parse(names[2]);
			break;
		default:
			// Any unrecognized suffix is treated as a weapon: the weapon symbol is the first four
			// characters and the number is the third token.
			site = (int)PartSite.Weapon;
			wep = name.Substring(0, 4);
			job = m_JobSymS[0];
			sex = m_SexSymS[0];
			val = int.Parse(names[2]);
			break;
        }

		// Array.IndexOf returns -1 for a symbol missing from its table, which subtracts that
		// coefficient from the sum.
		long id = (
			val +
			(Array.IndexOf<string>(m_SexSymS, sex) * kSexCoefficient) +
			(Array.IndexOf<string>(m_JobSymS, job) * kJobCoefficient) +
			(Array.IndexOf<string>(m_WepSymS, wep) * kWepCoefficient) +
			(site * kSiteCoefficient) +
			(color * kColCoefficient)
			);
		
		return id;
	}

	/// <summary>
	/// Returns the resourcePath of the hair type whose id matches, or null when no entry matches or
	/// its resourceId is negative.
	/// </summary>
	public static string GetHairModelPath(int		hairtypeNo)
	{
		string		path = null;
		long		hairmodelid = -1;
		int			index;

		index = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList.FindIndex(
				delegate(CharactorPartsInfo  part)
				{
					return (part.id == hairtypeNo);
				});
		if(index >= 0)
			hairmodelid = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList[index].resourceId;
		if(hairmodelid >= 0)
		{
			path = GlobalResources.GLOBAL_RESOURCES.charaHairTypeList[index].resourcePath;
		}
		return	path;
	}

	/// <summary>
	/// Does the same lookup as GetHairModelPath, over the face type list.
	/// </summary>
	public static string GetFaceModelPath(int		facetypeNo)
	{
		string		path = null;
		long		facemodelid = -1;
		int			index;

		index = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList.FindIndex(
				delegate(CharactorPartsInfo  part)
				{
					return (part.id == facetypeNo);
				});
		if(index >= 0)
			facemodelid = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList[index].resourceId;
		if(facemodelid >= 0)
		{
			path = GlobalResources.GLOBAL_RESOURCES.charaFaceTypeList[index].resourcePath;
		}
		return	path;
	}
}
