/*
 * Base of the status point windows: the free points (currentStatusPt) are spread over the rows
 * (m_BarList, StatusUpBar) with their plus and minus buttons, each row up to STATUS_CAP points.
 * A row that changes calls UpdateStatusPt, which the windows override to redraw; the plus
 * buttons of all rows are switched together with AllOnPlusButton / AllOffPlusButton.
 */
using System.Collections.Generic;

public class StatusUpWindowBase : UiPanelControl
{
	/// <summary>振り分けていないポイント</summary>
	public short currentStatusPt;

	/// <summary>1 項目に振れる最大のポイント</summary>
	public int STATUS_CAP;

	protected List<StatusUpBar> m_BarList = new List<StatusUpBar>();

	/// <summary>ポイントが変わった時</summary>
	public virtual void UpdateStatusPt()
	{
	}

	public void AllOnPlusButton()
	{
		foreach (StatusUpBar bar in m_BarList)
		{
			bar.SetPlusButtonEnable(true);
		}
	}

	public void AllOffPlusButton()
	{
		foreach (StatusUpBar bar in m_BarList)
		{
			bar.SetPlusButtonEnable(false);
		}
	}
}
