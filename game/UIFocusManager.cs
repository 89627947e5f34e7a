/*
 * Which UIFocusableComponent reads the keys: the last one that asked for the focus and is still
 * alive and active. Removing one (or destroying it) gives the focus back to the one before.
 */
using System.Collections.Generic;

public static class UIFocusManager
{
	static readonly List<UIFocusableComponent> s_stack = new List<UIFocusableComponent>();

	public static void RequestFocus(UIFocusableComponent component)
	{
		if (component == null)
		{
			return;
		}
		s_stack.Remove(component);
		s_stack.Add(component);
	}

	public static void RemoveFocus(UIFocusableComponent component)
	{
		s_stack.Remove(component);
	}

	/// <summary>今フォーカスを持つコンポーネント</summary>
	public static UIFocusableComponent NowFocusComponent
	{
		get
		{
			s_stack.RemoveAll(component => component == null);
			for (int i = s_stack.Count - 1; i >= 0; --i)
			{
				if (s_stack[i].gameObject.activeInHierarchy)
				{
					return s_stack[i];
				}
			}
			return null;
		}
	}

	/// <summary>UIがフォーカスを持っているか</summary>
	public static bool isFocus
	{
		get { return NowFocusComponent != null; }
	}
}
