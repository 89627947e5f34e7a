/*
 * Name bar created under the UI root from a resource. It holds a name text, an index, and two free
 * string slots for the caller. Its background switches between a selected look and a normal look.
 */
using UnityEngine;

public class NameBar : MonoBehaviour
{
	public static readonly string ResPath = "ui/Common/NameBar";

	[SerializeField]
	private UILabel	m_NameLabel = null;

	//	プロパティ
	public UILabel NameLabel{get{return m_NameLabel;}}

	public string NameText{	
		get
		{
			return m_NameLabel.text;
		}
		set
		{
			m_NameLabel.text = value;
		}
	}

	[SerializeField]
	private UISprite m_BackSprite = null;

	public static NameBar Create()
	{
		NameBar createNameBar = CommonApiBase.CreateUi(GameConstants.UI_ROOT_PATH, ResPath).GetComponent<NameBar>();

		return createNameBar;
	}

	//	内容物のID
	private int	m_BarIdx;

	public int BarIdx
	{
		get { return m_BarIdx; }
		set { m_BarIdx = value; }
	}


	//	詳細情報一時格納用
	private string m_ExAttr1;
	public string ExAttr1
	{
		get { return m_ExAttr1; }
		set { m_ExAttr1 = value; }
	}
	//	連番等具体的な番号
	private string m_ExAttr2;
	public string ExAttr2
	{
		get { return m_ExAttr2; }
		set { m_ExAttr2 = value; }
	}

	public void ChangeSelectColor()
	{
		if(m_BackSprite != null)
		{
			// The selected look is a white frame tinted green at partial opacity.
			// ChangeNormalColor returns to the black frame with a full white tint.
			m_BackSprite.spriteName = "windowFrameWhite";
			m_BackSprite.color = new Color32(84, 255, 0, 80);

		}
	}

	public void ChangeNormalColor()
	{
		if(m_BackSprite != null)
		{
			m_BackSprite.spriteName = "windowFrameBlack";
			m_BackSprite.color = new Color32(255, 255, 255, 255);
		}
	}


}
