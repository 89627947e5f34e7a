/*
 * An explicit cursor link of UIFocusableComponent: from obj, the up, down, left and right keys go
 * to the given objects (null: the component's default move).
 */
using UnityEngine;

public class UIFocusableItemLinkElem
{
	public GameObject obj;
	public GameObject up;
	public GameObject down;
	public GameObject left;
	public GameObject right;

	public UIFocusableItemLinkElem(GameObject obj, GameObject up, GameObject down, GameObject left = null, GameObject right = null)
	{
		this.obj = obj;
		this.up = up;
		this.down = down;
		this.left = left;
		this.right = right;
	}

	public GameObject Get(UIFocusableComponent.PadInputDir dir)
	{
		switch (dir)
		{
			case UIFocusableComponent.PadInputDir.UP: return up;
			case UIFocusableComponent.PadInputDir.DOWN: return down;
			case UIFocusableComponent.PadInputDir.LEFT: return left;
			default: return right;
		}
	}

	public void Set(UIFocusableComponent.PadInputDir dir, GameObject target)
	{
		switch (dir)
		{
			case UIFocusableComponent.PadInputDir.UP: up = target; break;
			case UIFocusableComponent.PadInputDir.DOWN: down = target; break;
			case UIFocusableComponent.PadInputDir.LEFT: left = target; break;
			default: right = target; break;
		}
	}
}
