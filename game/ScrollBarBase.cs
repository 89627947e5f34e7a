/*
 * Base class for scroll list rows that disables a row's collider when the row lies outside the
 * clipped area of its draggable panel. GetPanelRange must run first to record the panel limits,
 * and ColChange then compares the row's position against them.
 */
using UnityEngine;

/// <summary>スクロールバー基底クラス</summary>
public class ScrollBarBase : MonoBehaviour
{
    /// <summary> 名前 </summary>
    [SerializeField]
    protected UILabel m_NameLabel;
    public UILabel NameLabel { get { return m_NameLabel; } set { m_NameLabel = value; } }

    /// <summary> コライダー </summary>
    [SerializeField]
    protected BoxCollider m_collider;

    /// <summary> パネル範囲データ </summary>
    protected UIDraggablePanel m_Panel;

    /// <summary>パネル範囲</summary>
    /// <remarks>[x]に上限 [y]に下限が設定される。</remarks>
    protected Vector2 m_PanelLimit = Vector2.zero;

    /// <summary> 非選択色 </summary>
    protected readonly Color32 NON_SELECT_COLOR = new Color32(255, 255, 255, 255);
    /// <summary> 選択色 </summary>
    protected readonly Color32 SELECT_COLOR = new Color32(84, 255, 0, 80);

    /// <summary> 非選択スプライト名 </summary>
    protected readonly string NON_SELECT_SPRITE = "windowFrameBlack";
    /// <summary> 選択スプライト名 </summary>
    protected readonly string SELECT_SPRITE = "windowFrameWhite";

    /// <summary>
    /// パネル情報取得
    /// </summary>
    protected void GetPanelRange()
    {
        // The draggable panel is expected two levels up; if it is absent, the limits stay zero and
        // ColChange does nothing.
        m_Panel = transform.parent.parent.gameObject.GetComponent<UIDraggablePanel>();
        if (m_Panel != null)
        {
            float basePos = (m_Panel.gameObject.transform.localPosition.y + m_Panel.panel.clipRange.y);

            // The limits are the clip centre plus and minus half the clip height: panel y 0, clip
            // y 100 and height 400 give 300 and -100.
            m_PanelLimit.x = basePos + (m_Panel.panel.clipRange.w / 2);
            m_PanelLimit.y = basePos - (m_Panel.panel.clipRange.w / 2);
        }
    }

    /// <summary>
    /// コライダー切り替え（範囲外の場合、選択無効）
    /// </summary>
    protected void ColChange()
    {
        // Both limits at zero means no range was recorded, which also keeps a null m_Panel from
        // being used below.
        if (m_PanelLimit.x == 0 && m_PanelLimit.y == 0)
        {
            return;
        }

        // Adds the local y of the row, its parent and the panel, the same frame used to compute
        // the limits.
        float currentPos = transform.localPosition.y + transform.parent.gameObject.transform.localPosition.y + m_Panel.transform.localPosition.y;

        // The bounds are strict, so a row exactly on a limit is not selectable.
        if (m_PanelLimit.x > currentPos && currentPos > m_PanelLimit.y)
        {
            m_collider.enabled = true;
        }
        else
        {
            m_collider.enabled = false;
        }
    }
}
