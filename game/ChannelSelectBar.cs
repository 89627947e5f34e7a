/*
 * One selectable row in a channel list. It holds a channel number and a traffic value for its
 * owner and shows text on its child Label. When selected or deselected, it swaps the sprite and
 * tint of its child Back.
 */
using UnityEngine;

public class ChannelSelectBar : MonoBehaviour
{
	private UILabel m_Label;

	private int m_ChannelNo;

	private int m_Traffic;

	private UISprite m_BackSprite;

	/// <summary>
	/// Unselected background: the black frame sprite with an opaque white tint.
	/// </summary>
	private readonly string OriginalSpriteName = "windowFrameBlack";

	private readonly Color OriginalColor = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);

	/// <summary>
	/// Selected background: the white frame sprite with its own translucent tint.
	/// </summary>
	private readonly string SelectSpriteName = "windowFrameWhite";

	private readonly Color SelectColor = new Color32(84, byte.MaxValue, 0, 80);

	public string Label
	{
		get
		{
			return m_Label.text;
		}
		set
		{
			m_Label.text = value;
		}
	}

	public int ChannelNo
	{
		get
		{
			return m_ChannelNo;
		}
		set
		{
			m_ChannelNo = value;
		}
	}

	public int Traffic
	{
		get
		{
			return m_Traffic;
		}
		set
		{
			m_Traffic = value;
		}
	}

	public void SetBlueColor()
	{
		m_Label.color = new Color32(76, 204, byte.MaxValue, byte.MaxValue);
	}

	public void SetWhiteColor()
	{
		m_Label.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
	}

	private void Awake()
	{
		// Both the Label and Back children must exist. Awake finds them by name and resets the
		// text, channel number and traffic.
		m_Label = base.transform.Find("Label").GetComponent<UILabel>();
		m_Label.text = string.Empty;
		m_ChannelNo = 0;
		m_Traffic = 0;
		m_BackSprite = base.transform.Find("Back").GetComponent<UISlicedSprite>();
	}

	/// <summary>
	/// true applies the selected background; false restores the original one.
	/// </summary>
	public void ChangeColor(bool isSelect)
	{
		if (isSelect)
		{
			m_BackSprite.spriteName = SelectSpriteName;
			m_BackSprite.color = SelectColor;
		}
		else
		{
			m_BackSprite.spriteName = OriginalSpriteName;
			m_BackSprite.color = OriginalColor;
		}
	}
}
