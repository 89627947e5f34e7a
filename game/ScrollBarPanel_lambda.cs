/*
 * A ScrollBarPanel whose bars report their clicks to it: every bar added gets its clicks routed
 * here, and each click calls BarClickFunc with the clicked bar.
 */
using System;
using UnityEngine;

public class ScrollBarPanel_lambda : ScrollBarPanel
{
	/// <summary>バーがクリックされた時</summary>
	public Action<GameObject> BarClickFunc;

	public void AddBar(GameObject bar)
	{
		AddBar(bar, this);
	}

	public override void OnChildClick(GameObject component)
	{
		if (BarClickFunc != null)
		{
			BarClickFunc(component);
		}
	}
}
