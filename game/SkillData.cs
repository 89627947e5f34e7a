/// <summary>
/// The skills (table file SkillData: skill_id, weapon_category, left_weapon_type, then the skill's values).
/// A skill may have a row per weapon pair; without the weapons the first row of the skill is taken.
/// </summary>
public class SkillData : DatTable<SkillElement>
{
	public SkillElement find(int skillId)
	{
		return FindRow(skillId);
	}

	public SkillElement find(int skillId, int weaponCategory, int leftWeaponType)
	{
		return FindRow(skillId, weaponCategory, leftWeaponType) ?? FindRow(skillId);
	}

	/// <summary>A skill named by the text of its id (as skill items keep it).</summary>
	public SkillElement find(string skillId)
	{
		return FindRow(skillId);
	}

	/// <summary>Whether the skill has a row for the weapon pair, or one for any weapon (weapon category 0).</summary>
	public bool IsForWeapons(string skillId, int weaponCategory, int leftWeaponType)
	{
		return FindRow(skillId, weaponCategory, leftWeaponType) != null || FindRow(skillId, 0) != null;
	}

	public SkillElement find(string skillId, int weaponCategory, int leftWeaponType)
	{
		return FindRow(skillId, weaponCategory, leftWeaponType) ?? FindRow(skillId);
	}
}
