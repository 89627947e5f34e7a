/*
 * A description panel variant that adds a count label exposed through a property, and whose Awake
 * only calls the base.
 */
using UnityEngine;

public class EquipEvolutionMatDisp : ItemDescPanel
{
	[SerializeField]
	private UILabel m_CountLabel = null;
	public UILabel CountLabel
	{
		get
		{
			return m_CountLabel;
		}
		set
		{
			m_CountLabel = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}
}
