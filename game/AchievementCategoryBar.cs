/*
 * Drives one category row in the achievement list: a name label, a new marker whose enabled state
 * is the new flag, and a present sprite shown when rewards are waiting to be claimed. The menu
 * calls BackColorCheck on every row with the chosen category name, so only the matching row
 * switches to the selected sprite and color.
 */
using UnityEngine;

/// <summary>
/// 実績カテゴリバー
/// </summary>
public class AchievementCategoryBar : MonoBehaviour
{
	[SerializeField]
	private UILabel m_CategoryNameLabel;

	[SerializeField]
	private UILabel m_NewLabel;

	[SerializeField]
	private UISprite m_PresentSprite;
	/// <summary>背景</summary>
	[SerializeField] private UISlicedSprite m_Background;
	

	/// <summary>
	/// Kept beside the label so that BackColorCheck compares against the raw name, not the label
	/// text.
	/// </summary>
	private string m_CategoryName = string.Empty;
	/// <summary>カテゴリー名</summary>
	public string CategoryName
	{
		get{ return m_CategoryName; }
		set{ m_CategoryName = value; m_CategoryNameLabel.text = value; }
	}

	/// <summary>
	/// newフラグ
	/// </summary>
	public bool NewFlag
	{
		// The label's enabled state is the only place the flag is stored.
		get{ return m_NewLabel.enabled; }
		set{ m_NewLabel.enabled = value; }
	}

	/// <summary>
	/// リワードフラグ
	/// </summary>
	public bool RewardFlag
	{
		set{ m_PresentSprite.enabled = value; }
	}

	/// <summary>
	/// 選択されていない際の背景スプライト名
	/// </summary>
	private readonly string NON_SELECT_SPRITE = "windowFrameBlack";
	/// <summary>
	/// 選択されている際の背景スプライト名
	/// </summary>
	private readonly string  SELECT_SPRITE = "windowFrameWhite";

	/// <summary>
	/// 選択されていない際の背景の色
	/// </summary>
	private readonly Color32 NON_SELECT_COLOR = new Color32 ((byte)255, (byte)255, (byte)255, (byte)255);
	/// <summary>
	/// 選択されている際の背景の色
	/// </summary>
	private readonly Color32 SELECT_COLOR = new Color32 ((byte)84, (byte)255, (byte)0, (byte)80);

	private void Awake()
	{
		m_NewLabel.text = StringTable.GetStringTable(StringTable.TableData.ACHIEVEMENT_NEW);
	}

	/// <summary>
	/// 背景色が適切であるかチェック
	/// </summary>
	/// <param name="category_name">カテゴリ名</param>
	public void BackColorCheck(string category_name)
	{
		if (m_CategoryName == category_name)
		{
			// The sprite name doubles as the current-state marker. The sprite and color are
			// written only when the name differs, so repeat calls on an unchanged row do nothing.
			if (m_Background.spriteName != SELECT_SPRITE)
			{
				m_Background.spriteName = SELECT_SPRITE;
				m_Background.color = SELECT_COLOR;
			}
		}
		else
		{
			if (m_Background.spriteName != NON_SELECT_SPRITE)
			{
				m_Background.spriteName = NON_SELECT_SPRITE;
				m_Background.color = NON_SELECT_COLOR;
			}
		}
	}
}
