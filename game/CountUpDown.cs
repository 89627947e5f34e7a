/*
 * A number picked with up and down buttons between min and max, shown on a label. Every change of
 * now_value, by a button or by code, shows it and reports it to call_back.
 */
using System;
using UnityEngine;

public class CountUpDown : UiPanelControl
{
	[SerializeField]
	private GameObject m_up_button;
	[SerializeField]
	private GameObject m_down_button;
	[SerializeField]
	private UILabel m_value_label;

	private int m_now_value;

	public Action<int> call_back { get; set; }

	public int min { get; set; }

	public int max { get; set; }

	public int now_value
	{
		get { return m_now_value; }
		set
		{
			m_now_value = Mathf.Clamp( value, min, max );
			m_value_label.text = m_now_value.ToString();
			if( call_back != null )
			{
				call_back( m_now_value );
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		AddRedirectComponentToChild( m_up_button );
		AddRedirectComponentToChild( m_down_button );
	}

	public override void OnChildClick( GameObject component )
	{
		if( component == m_up_button )
		{
			now_value = m_now_value + 1;
		}
		else if( component == m_down_button )
		{
			now_value = m_now_value - 1;
		}
	}

	public GameObject[] GetFocusObjects()
	{
		return new GameObject[] { m_down_button, m_up_button };
	}
}
