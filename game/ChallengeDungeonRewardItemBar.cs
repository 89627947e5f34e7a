/*
 * Displays one reward item's name, icon sprite and frame sprite.
 */
using UnityEngine;

/// <summary>
/// チャレンジダンジョン 報酬アイテムバー
/// </summary>
public class ChallengeDungeonRewardItemBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_ItemNameLabel;
	[SerializeField]
	private UISprite m_ItemTexture;
	[SerializeField]
	private UISprite m_FrameTexture;

	//アイテムアトラス
	public void SetData(string name, string icon_name, string frame_name)
	{
		m_ItemNameLabel.text = name;
		AtlasResources.inst.SetItemSpriteAtlas(m_ItemTexture, icon_name);
		// The frame takes the atlas just chosen for the icon, so frame_name must exist in that
		// atlas.
		m_FrameTexture.atlas = m_ItemTexture.atlas;
		m_FrameTexture.spriteName = frame_name;
	}
}
