/*
 * Holds one guild facility entry and the exp contributed toward it. It shows the facility name and
 * the exp amount, and swaps its background between the selected and normal looks for the
 * facilities window.
 */
using UnityEngine;

/// <summary>
/// ギルド施設バー
/// </summary>
public class GuildGuardianFacilitiesBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;				// ゲージ背景
	[SerializeField]
	protected UILabel m_ExpLabel;					// 必要経験値
	
	private GuildGuardianFacilityElement m_FacilityElem;
	/// <summary>
	/// Exp contributed toward the installed facility of this bar's type; the window compares it
	/// with the required exp to get a percentage and the maxed state.
	/// </summary>
	private long m_ExpLong;

	/// <summary>
	/// 設置情報
	/// </summary>
	public GuildGuardianFacilityElement FacilityElem
	{
		get{ return m_FacilityElem; }
	}

	/// <summary>
	/// 貢献成長度
	/// </summary>
	public long ExpLong
	{
		get{ return m_ExpLong; }
	}

	/// <summary>
	/// GameObjectのPrefabのパス
	/// </summary>
	new public static string ResPath
	{
		get{ return "ui/GuildWindow/GuildGuardianFacilitiesBar"; }
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	virtual protected void Awake()
	{
		
	}

	/// <summary>
	/// 処理
	/// </summary>
	virtual protected void Start()
	{
		GetPanelRange();
	}

	/// <summary>
	/// バーを選択状態の色に変える
	/// </summary>
	public void ChangeSelectColor()
	{
		m_BackSprite.spriteName = SELECT_SPRITE;
		m_BackSprite.color = SELECT_COLOR;
	}

	/// <summary>
	/// バーを通常時の色に変える
	/// </summary>
	public void ChangeNormalColor()
	{
		m_BackSprite.spriteName = NON_SELECT_SPRITE;
		m_BackSprite.color = NON_SELECT_COLOR;
	}
	
	/// <summary>
	/// 引数分のパラメータをセットする
	/// </summary>
	public void SetParameter(GuildGuardianFacilityElement elem, long exp)
	{
		m_FacilityElem = elem;
		m_ExpLong = exp;

		if(m_FacilityElem != null)
		{
			m_NameLabel.text = m_FacilityElem.name;
			// Example: an exp of 1500 is shown as 1500Exp; both labels change only when an element
			// is given.
			m_ExpLabel.text = exp.ToString() + "Exp";
		}
	}
}
