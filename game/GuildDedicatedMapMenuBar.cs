/*
 * One destination row in the guild map menu: it stores the field number, name, DP cost and
 * transport ID, and writes the name and cost to its labels. GuildDedicatedMapMenu fills these
 * fields through the properties and reads them back on click. NGUI's OnClick message is passed to
 * the action set through SetClickAction.
 */
using UnityEngine;
using System;

public class GuildDedicatedMapMenuBar : MonoBehaviour
{
	public static readonly string	SELECT_SPRITE_NAME		= "windowFrameWhite";
	public static readonly string	NON_SELECT_SPRITE_NAME	= "windowFrameBlack";
	
	public static readonly Color32	SELECT_COLOR		= new Color32(84 , 255 , 0 , 128);
	public static readonly Color32	NON_SELECT_COLOR	= new Color32(255 , 255 , 255 , 255);
	
	[SerializeField]
	private UILabel		m_DungeonNameLabel		= null;
	[SerializeField]
	private UILabel		m_CostDPLabel			= null;
	[SerializeField]
	private UISprite	m_BackGroundSprite		= null;
	
	private	 bool	m_IsSelected;
	private	 int	m_FieldNo;
	private	 string	m_DungeonName;
	private	 int	m_CostDP;
	private  int    m_TransID;
	/// <summary>
	/// Set by the owning menu; OnClick calls it with no null check, so it must be set before the
	/// row can be clicked.
	/// </summary>
	protected Action<GameObject>	m_ClickAction	= null;
	
	/// <summary>
	/// Every setter goes through its Set method, so assigning a property also updates the sprite or
	/// label.
	/// </summary>
	public bool IsSelected		{ get{ return m_IsSelected;		} set{ SetSelected(value);		} }
	public string DungeonName	{ get{ return m_DungeonName;	} set{ SetDungeonName(value);	} }
	public int CostDP			{ get{ return m_CostDP;			} set{ SetCostDP(value);		} }
	public int FieldNo			{ get{ return m_FieldNo;		} set{ SetFieldNo(value);		} }
	public int TransID			{ get{ return m_TransID;		} set{ SetTransID(value);		} }

	
	private void OnClick()
	{
		m_ClickAction(this.gameObject);
	}
	
	public void SetClickAction(Action<GameObject>   action)
	{
		m_ClickAction = action;
	}
	
	/// <summary>
	/// Selection changes both the background tint and the frame sprite, and deselection restores
	/// the white tint and the black frame.
	/// </summary>
	public void SetSelected(bool isSelected)
	{
		m_IsSelected = isSelected;
		
		if(m_IsSelected)
		{
			m_BackGroundSprite.color	= SELECT_COLOR;
			m_BackGroundSprite.spriteName	= SELECT_SPRITE_NAME;
		}
		else
		{
			m_BackGroundSprite.color	= NON_SELECT_COLOR;
			m_BackGroundSprite.spriteName	= NON_SELECT_SPRITE_NAME;
		}
	}
	
	public void SetFieldNo(int fieldNo)
	{
		m_FieldNo = fieldNo;
	}
	
	public void SetDungeonName(string dungeonName)
	{
		m_DungeonName = dungeonName;
		
		// The value is stored even when no label is assigned; only the text update is skipped.
		if(m_DungeonNameLabel)
		{
			m_DungeonNameLabel.text = m_DungeonName;
		}
	}
	
	public void SetCostDP(int costDP)
	{
		m_CostDP = costDP;
		
		if(m_CostDPLabel)
		{
			// The cost text comes from string table entry 3610 with the stored cost as its format
			// argument.
			m_CostDPLabel.text = string.Format(StringTable.GetStringTable((StringTable.TableData)3610) , m_CostDP);
		}
	}
    public void SetTransID(int in_transID)
	{
       m_TransID = in_transID;
	}
}
