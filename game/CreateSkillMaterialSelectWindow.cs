/*
 * The material choice of skill creation. The material bag window keeps the one that opened it
 * (MaterialSelectItemBagWindow.Create) and hands back the item chosen for a material slot
 * (MaterialSet: slot, unique id, kind), which is kept per slot.
 */
using System.Collections.Generic;

public class CreateSkillMaterialSelectWindow : UiPanelControl
{
	readonly Dictionary<int, long> m_Materials = new Dictionary<int, long>();
	readonly Dictionary<int, MaterialSelectItemBagWindow.SelectType> m_MaterialTypes = new Dictionary<int, MaterialSelectItemBagWindow.SelectType>();

	/// <summary>素材の枠ごとに選んだアイテム（ユニークID）</summary>
	public Dictionary<int, long> Materials { get { return m_Materials; } }

	public void MaterialSet(int index, long unique_id, MaterialSelectItemBagWindow.SelectType type)
	{
		m_Materials[index] = unique_id;
		m_MaterialTypes[index] = type;
	}
}
