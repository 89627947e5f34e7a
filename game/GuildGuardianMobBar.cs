/*
 * Shows one guardian entry as a selectable bar, naming it from the guardian data or the monster
 * table. It swaps its background between the selected and normal looks for the employ window.
 */
using UnityEngine;

/// <summary>
/// Pt王の檻選択用バー
/// </summary>
public class GuildGuardianMobBar : ScrollBarBase
{
	[SerializeField]
	protected UISprite m_BackSprite;				// ゲージ背景

	private GuildGuardianElement m_GuardianElem;
	private GuardianData? m_GuardianData;

	/// <summary>
	/// 選択しているモブNoの情報
	/// </summary>
	public GuildGuardianElement GuardianElem
	{
		get{ return m_GuardianElem; }
	}

	public GuardianData? GuardianData
	{
		get{ return m_GuardianData; }
	}

	/// <summary>
	/// GameObjectのPrefabのパス
	/// </summary>
	new public static string ResPath
	{
		get{ return "ui/GuildWindow/GuildGuardianMobBar"; }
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
	public void SetParameter(GuildGuardianElement elem)
	{
		m_GuardianElem = elem;

		if(m_GuardianElem != null)
		{
			m_NameLabel.text = m_GuardianElem.name;
			
			// Non-rare guardians take the name of their monster when the monster table has it;
			// rare ones keep the guardian's own name.
			if(!m_GuardianElem.rare)
			{
				Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(m_GuardianElem.mob_no);
				if(monster != null)
				{
					m_NameLabel.text = monster.monster_jname;
				}
			}
		}
	}

	public void SetParameter(GuardianData? data)
	{
		m_GuardianData = data;
		// Reads data.Value directly, so callers must pass a value, as a null argument throws
		// InvalidOperationException; the label changes only when the monster is found.
		Monster monster = GlobalResources.GLOBAL_RESOURCES.monsterData.find(data.Value.mob_no);
		if(monster != null)
		{
			m_NameLabel.text = monster.monster_jname;
		}
	}
}
