/*
 * One pet of the pet collection list: the pet's icon and name, or an empty placeholder when the
 * pet is not collected yet (Element null). ChangeColor shows the selection; ChangeNoneBar turns
 * the bar into the "none" row of an empty list and ChangeNormal back.
 */
using UnityEngine;

public class PetCollectionBar : MonoBehaviour
{
	public const string BAR_RES_PATH = "ui/PetWindow/PetCollectionBar";

	static readonly Color SELECT_COLOR = new Color32(84, 255, 0, 80);

	[SerializeField]
	UILabel m_NameLabel;
	[SerializeField]
	UISprite m_IconSprite;
	[SerializeField]
	UISlicedSprite m_Background;
	[SerializeField]
	BoxCollider m_Collider;

	PetsElement m_Element;

	public PetsElement Element
	{
		get { return m_Element; }
		set
		{
			m_Element = value;
			m_IconSprite.enabled = value != null;
			m_NameLabel.text = value != null ? value.pet_name : "???";
			if (value != null)
			{
				m_IconSprite.spriteName = value.icon_path;
			}
			// 未収集のペットは選べない
			m_Collider.enabled = value != null;
		}
	}

	public void ChangeColor(bool select)
	{
		m_Background.color = select ? SELECT_COLOR : Color.white;
	}

	public void ChangeNormal()
	{
		m_Background.enabled = true;
		m_Collider.enabled = true;
	}

	public void ChangeNoneBar()
	{
		m_Element = null;
		m_IconSprite.enabled = false;
		m_NameLabel.text = StringTable.GetStringTable(StringTable.TableData.ITEM_NONE);
		m_Collider.enabled = false;
	}
}
