/*
 * Supplies default appearance values by sex, mostly read from the novice job's basic AvatarDisplay
 * entries, and declares a graphics quality enumeration.
 */
using UnityEngine;

public class AvatarUtilBase
{
	/// <summary>
	/// Fixed default item numbers; no method here reads them.
	/// </summary>
	public	static			int		TOPS_ID_DEF = 202001;
	public	static			int		BOTTOMS_ID_DEF = 203001;
	public	static			int		RIGHTWEAPON_ID_DEF = 101001;
	/// <summary>
	/// These two are not initialized here, so they stay 0 until assigned.
	/// </summary>
	public	static			int		FACE_MAIL_ID_DEF;
	public	static			int		HAIR_MAIL_ID_DEF;
	public	static			int		FACE_FEMAIL_ID_DEF = 64;
	public	static			int		HAIR_FEMAIL_ID_DEF = 64;

	// ボトルネック解決まで使用しない
	public enum GraphicsQualityType: int
	{
		HIGH = 0,
		LOW = 1,
		LOD = 2,
		DEFAULT = 3,
		MIDDLE = 4,
		Disable = 5,
		FullQualityNoShadow = 6,
	}

	/// <summary>
	/// Sex 0 selects the first field, and any other value selects the second; the same rule holds
	/// for every method below that takes sex.
	/// </summary>
	public static int GetDefaultFaceId(int sex)
	{
		return	sex == 0? FACE_MAIL_ID_DEF: FACE_FEMAIL_ID_DEF;
	}

	public static int GetDefaultHairId(int sex)
	{
		return	sex == 0? HAIR_MAIL_ID_DEF: HAIR_FEMAIL_ID_DEF;
	}

	public static long GetDefaultTopsId(int sex)
	{
		// The default comes from the novice job's basic AvatarDisplay for the chosen sex; the
		// right-weapon methods use only the man entry.
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	sex == 0? jobElement.basicAvatarDisplayMan.tops_id: jobElement.basicAvatarDisplayWoman.tops_id;
	}

	public static long GetDefaultBottomsId(int sex)
	{
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	sex == 0? jobElement.basicAvatarDisplayMan.bottoms_id: jobElement.basicAvatarDisplayWoman.bottoms_id;
	}

	public static long GetDefaultRightWeaponId()
	{
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	jobElement.basicAvatarDisplayMan.rightweapon_id;
	}

	// オリジナルのItemId
	public static int GetDefaultTopsId_org(int sex)
	{
		// The _org variants return the source item numbers rather than the derived part IDs.
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	sex == 0? jobElement.basicAvatarDisplayMan.tops_id_org: jobElement.basicAvatarDisplayWoman.tops_id_org;
	}

	// オリジナルのItemId
	public static int GetDefaultBottomsId_org(int sex)
	{
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	sex == 0? jobElement.basicAvatarDisplayMan.bottoms_id_org: jobElement.basicAvatarDisplayWoman.bottoms_id_org;
	}

	// オリジナルのItemId
	public static int GetDefaultRightWeaponId_org()
	{
		JobElement	jobElement = GlobalResources.GLOBAL_RESOURCES.jobData.GetNovice();

		return	jobElement.basicAvatarDisplayMan.rightweapon_id_org;
	}
}
