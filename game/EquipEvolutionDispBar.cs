/// <summary>
/// A preview bar that builds its rank and item icons on wake, starts with the element icon hidden,
/// and does nothing per frame.
/// </summary>
public class EquipEvolutionDispBar : ItemBarBase
{
	protected override void Awake()
	{
		CommonParts.GetRankIcon(m_RankRoot, m_SlashLabel);
		m_ElementIcon.enabled = false;
		itemIcon = ItemIcon.Create(m_ItemIconRoot.transform);
	}

	protected override void Update()
	{
	}

	protected override void Start()
	{
	}
}
