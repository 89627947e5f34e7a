// Stand-in for the NGUI UI kit (engine add-on): its helper functions.
using System;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	// Replaces each colour code of the label encoding ("[RRGGBB]" and "[-]") with the given text.
	public static string StripSymbols(string text, string replacement)
	{
		if (text == null) return null;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; )
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
				{
					sb.Append(replacement);
					i += 3;
					continue;
				}
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
				{
					sb.Append(replacement);
					i += 8;
					continue;
				}
			}
			sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; i++)
			if (!Uri.IsHexDigit(s[i])) return false;
		return true;
	}

	// Reads "RRGGBB" at the offset as an opaque colour.
	public static Color ParseColor(string text, int offset)
	{
		int r = Convert.ToInt32(text.Substring(offset, 2), 16);
		int g = Convert.ToInt32(text.Substring(offset + 2, 2), 16);
		int b = Convert.ToInt32(text.Substring(offset + 4, 2), 16);
		return new Color(r / 255f, g / 255f, b / 255f, 1f);
	}

	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = Existing<T>(t.gameObject);
			if (comp != null) return comp;
		}
		return null;
	}

	// The component of that type the object holds, without a placeholder adding one.
	internal static T Existing<T>(GameObject go) where T : Component
	{
		T[] all = go.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	// Instantiates the prefab under the parent, keeping the prefab's local placement and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab);
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = prefab.transform.localPosition;
			t.localRotation = prefab.transform.localRotation;
			t.localScale = prefab.transform.localScale;
			go.layer = parent.layer;
		}
		return go;
	}
}
