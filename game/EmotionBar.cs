/*
 * Displays one emotion entry in a list. Setting Element fills the name label and the icon sprite,
 * ChangeColor swaps the background between the selected and unselected look, and IsShortcutRegist
 * shows or hides the shortcut mark.
 */
using UnityEngine;

public class EmotionBar : MonoBehaviour {
	/// <summary>エモーション名ラベル</summary>
	[SerializeField]
	private UILabel m_EmotionNameLabel;
	/// <summary>エモーションのテクスチャ</summary>
	[SerializeField]
	private UISprite m_EmotionTexture;
	/// <summary>背景のスプライト</summary>
	[SerializeField]
	private UISlicedSprite m_Background;
	public bool IsShortcutRegist{ set{ m_ShortcutMark.enabled = value; } }
	/// <summary>ショートカット登録マーク</summary>
	[SerializeField]
	private UILabel m_ShortcutMark;
	/// <summary>エモーション要素</summary>
	private EmotionElement m_Element;
	public EmotionElement Element {
		get{ return m_Element; }
		set {
			m_Element = value;
			// Assigning null stores it but leaves the label and icon showing the previous entry.
			if(m_Element == null) return;
			m_EmotionNameLabel.text = m_Element.emotion_name;
			m_EmotionTexture.atlas = AtlasResources.inst.emotion_atlas1;
			m_EmotionTexture.spriteName = m_Element.iconPath;
		}
	}

	/// <summary>バー選択色の変更.</summary>
	/// <param name="isSelect">false：非選択色、true：選択色</param>
	public void ChangeColor (bool isSelect)
	{
		// The sprite and the tint change together, so both must be swapped to switch the look.
		if (isSelect) {
			m_Background.spriteName = "windowFrameWhite";
			m_Background.color = new Color32 (84, 255, 000, 080);
		} else {
			m_Background.spriteName = "windowFrameBlack";
			m_Background.color = new Color32 (255, 255, 255, 255);
		}
	}
}
