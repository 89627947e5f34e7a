/*
 * A scroll-list row that displays one skill node. Assigning SkillNode sets its icon, frame and
 * name, and Select or NonSelect swaps the background color and sprite between the base class's
 * selected and unselected values.
 */
using UnityEngine;

/// <summary>
/// 装備切り替えバー
/// </summary>
public class ThirdJobChangeSkillBar : ScrollBarBase 
{
    [SerializeField]
    private UISprite m_Icon;

    [SerializeField]
    private UISprite m_Frame;

    [SerializeField]
    private UISprite m_BackSprite;

    /// <summary>
    /// スキル情報
    /// </summary>
    private SkillTreeNodeElement m_SkillNode;

    #region acsessor

    /// <summary>
    /// スキル情報
    /// </summary>
    public SkillTreeNodeElement SkillNode
    {
        get { return m_SkillNode;  }
        // The frame borrows the icon's atlas, so it must be set after SetSkillSpriteAtlas. The
        // value and its skillItem must both be non-null.
        set 
        {
            m_SkillNode = value;
            AtlasResources.inst.SetSkillSpriteAtlas(m_Icon, value.skillItem.icon_texture_name);
            m_Frame.atlas = m_Icon.atlas;
            m_Frame.spriteName = "waku";
            NameLabel.text = value.skillItem.japanese_name;
        }
    }
    /// <summary>
    /// アイコン
    /// </summary>
    public UISprite Icon
    {
        get { return m_Icon; }
        set { m_Icon = value; }
    }

    #endregion

    private void Start()
    {
        // Takes the panel range from the base class once the row is active.
        GetPanelRange();
    }


    /// <summary>
    /// 選択状態にする
    /// </summary>
    public void Select()
    {
        m_BackSprite.color = SELECT_COLOR;
        m_BackSprite.spriteName = SELECT_SPRITE;
    }

    /// <summary>
    /// 非選択状態にする
    /// </summary>
    public void NonSelect()
    {
        m_BackSprite.color = NON_SELECT_COLOR;
        m_BackSprite.spriteName = NON_SELECT_SPRITE;
    }
}
