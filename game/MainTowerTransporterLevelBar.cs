/*
 * Shows one transport level as a bar with its name and price in gold, and highlights the bar when
 * selected.
 */
using UnityEngine;

public class MainTowerTransporterLevelBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_NameLabel;

	[SerializeField]
	private UILabel m_PriceLabel;

	[SerializeField]
	private GameObject m_Back;

	private Color32 m_SelectColor;

	private bool isSelected;

	private MainTowerTransportElement transportLevelInfo;

	public bool IsSelected
	{
		get
		{
			return isSelected;
		}
		// Selecting swaps the back sprite to the white frame tinted with m_SelectColor;
		// deselecting restores the black frame in plain white.
		set
		{
			isSelected = value;
			UISlicedSprite backSprite = m_Back.GetComponent<UISlicedSprite>();
			if (value)
			{
				backSprite.spriteName = "windowFrameWhite";
				backSprite.color = m_SelectColor;
			}
			else
			{
				backSprite.spriteName = "windowFrameBlack";
				backSprite.color = Color.white;
			}
		}
	}

	public MainTowerTransportElement TransportLevelInfo => transportLevelInfo;

	/// <summary>
	/// The home field variant puts a string table prefix before the level name.
	/// </summary>
	public void SetTransportLevelInfo(MainTowerTransportElement element, bool isHomeField = false)
	{
		transportLevelInfo = element;
		string text = transportLevelInfo.name;
		if (isHomeField)
		{
			text = StringTable.GetStringTable(2217) + text;
		}
		m_NameLabel.text = text;
		m_PriceLabel.text = transportLevelInfo.price + " G";
	}

	public void SetPriceLabelEnable(bool isEnable)
	{
		m_PriceLabel.enabled = isEnable;
	}

	private void Awake()
	{
		// Semi-transparent green, so the selected frame tint lets the frame show through.
		m_SelectColor = new Color32(84, byte.MaxValue, 0, 80);
	}
}
