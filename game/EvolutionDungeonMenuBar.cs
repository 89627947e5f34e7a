/*
 * One member row of the evolution dungeon recruit menu: the member's name, level and job
 * (NameLabel) and the dungeon's tag (SetCategoryTag).
 */
using UnityEngine;

public class EvolutionDungeonMenuBar : MonoBehaviour
{
	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UILabel m_TagLabel;

	public UILabel NameLabel { get { return m_NameLabel; } }

	public void SetCategoryTag(EvolutionDungeonElement.Tag tag)
	{
		m_TagLabel.text = tag == EvolutionDungeonElement.Tag.None ? string.Empty : tag.ToString();
	}
}
