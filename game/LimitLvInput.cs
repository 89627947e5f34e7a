/*
 * The level range filter (low and high level fields) of the challenge dungeon recruit list. Typed
 * levels are kept within LimitLowLevel..LimitHighLevel and low <= high; every change of the range
 * calls UpdateFunc.
 */
using System;
using UnityEngine;

public class LimitLvInput : MonoBehaviour
{
	[SerializeField]
	UILabel m_LimitLabel;
	[SerializeField]
	UIInput m_LowInput;
	[SerializeField]
	UIInput m_HighInput;

	int m_LowLv = 1;
	int m_HighLv = 1;

	public int LimitLowLevel { get; set; }
	public int LimitHighLevel { get; set; }
	public Action UpdateFunc { get; set; }

	public string LimitLabelText
	{
		set { m_LimitLabel.text = value; }
	}

	public int LowLv
	{
		get { return m_LowLv; }
		set
		{
			m_LowLv = value;
			m_LowInput.text = value.ToString();
		}
	}

	public int HighLv
	{
		get { return m_HighLv; }
		set
		{
			m_HighLv = value;
			m_HighInput.text = value.ToString();
		}
	}

	void Update()
	{
		int low = Parse(m_LowInput.text, m_LowLv);
		int high = Parse(m_HighInput.text, m_HighLv);
		if (low == m_LowLv && high == m_HighLv)
		{
			return;
		}
		low = Mathf.Clamp(low, LimitLowLevel, LimitHighLevel);
		high = Mathf.Clamp(high, low, LimitHighLevel);
		LowLv = low;
		HighLv = high;
		if (UpdateFunc != null)
		{
			UpdateFunc();
		}
	}

	static int Parse(string text, int fallback)
	{
		int value;
		return int.TryParse(text, out value) ? value : fallback;
	}
}
