/*
 * Scroll-list bar for one skill-tree node: assigning SkillNode draws the skill icon, frame and
 * name, and Select/NonSelect switch the background between the ScrollBarBase selected and
 * unselected looks.
 */
using UnityEngine;

public class SecondJobChangeSkillBar : ScrollBarBase
{
	[SerializeField]
		private UISprite m_Icon;	//!< アイコン画像
	[SerializeField]
		private UISprite m_Frame;	//!< アイコン枠画像
	[SerializeField]
		private UISprite m_BackSprite;				//!< 職業パネルのスプライト

	private	SkillTreeNodeElement m_SkillNode;

	public SkillTreeNodeElement SkillNode
	{
		get
		{
			return m_SkillNode;
		}
		set
		{
			m_SkillNode = value;
			AtlasResources.inst.SetSkillSpriteAtlas(m_Icon, value.skillItem.icon_texture_name);
			// The frame takes the atlas that SetSkillSpriteAtlas picked for the icon, so the
			// "waku" sprite is looked up in that same atlas.
			m_Frame.atlas = m_Icon.atlas;
			m_Frame.spriteName = "waku";
			NameLabel.text = value.skillItem.japanese_name;
		}
	}

	public UISprite Icon
	{
		set
		{
			// Replaces only the icon sprite reference; the frame and the node are not touched.
			m_Icon = value;
		}
		get
		{
			return m_Icon;
		}
	}
		
	// Use this for initialization
	void Start () 
	{
		GetPanelRange();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}

	/// <summary>
	/// 選択状態にします
	/// </summary>
	public void Select()
	{
		m_BackSprite.color = SELECT_COLOR;
		m_BackSprite.spriteName = SELECT_SPRITE;
	}

	/// <summary>
	/// 未選択状態にします
	/// </summary>
	public void NonSelect()
	{
		m_BackSprite.color = NON_SELECT_COLOR;
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
	}
}
