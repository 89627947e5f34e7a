/*
 * Holds one selectable entry in the copper coin exchange list. It keeps a gacha element, shows its
 * name on the label, and switches the back frame between a selected and an unselected look.
 */
using UnityEngine;

/// <summary>
/// コパコイン交換所ボタンに表示するデータ
/// </summary>
public class CopperCoinGashaGashaBar : MonoBehaviour
{
	public static readonly string BAR_RES_PATH = "ui/PetWindow/CopperCoinGashaWindow/CopperCoinGashaGashaBar";

	[SerializeField]
	private UISprite	m_back_sprite;
	[SerializeField]
	private UILabel		m_label;

	private GameGachasElement	m_element;


	public UILabel label
	{
		get{ return m_label; }
	}

	public GameGachasElement element
	{
		set
		{
			// A null element is stored, but the label keeps showing the previous name.
			m_element = value;
			if( m_element != null ){
				m_label.text = m_element.name;
			}
		}
		get{ return m_element; }
	}

	public void ChangeColor( bool is_select )
	{
		if( is_select ){
			m_back_sprite.spriteName = "windowFrameWhite";
			m_back_sprite.color = new Color32( 84, 255, 0, 80 );
		}else{
			m_back_sprite.spriteName = "windowFrameBlack";
			m_back_sprite.color = new Color32( 255, 255, 255, 255 );
		}
	}
}
