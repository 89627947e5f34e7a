// Stand-in for the engine's UI package (UnityEngine.UI): layout groups. Each frame (and when a
// rebuild is asked for) they place their active children one after another, or in grid cells,
// by the children's sizes and the spacing.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
		protected List<RectTransform> rectChildren
		{
			get
			{
				List<RectTransform> list = new List<RectTransform>();
				for (int i = 0; i < transform.childCount; i++)
				{
					RectTransform rt = transform.GetChild(i) as RectTransform;
					if (rt != null && rt.gameObject.activeSelf) list.Add(rt);
				}
				return list;
			}
		}

		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		void LateUpdate()
		{
			SetLayoutHorizontal();
			SetLayoutVertical();
		}
	}

	// Children side by side from the left, spacing apart (a placeholder's group is laid out so).
	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		public override void SetLayoutHorizontal()
		{
			float x = 0f;
			foreach (RectTransform child in rectChildren)
			{
				child.anchoredPosition = new Vector2(x, child.anchoredPosition.y);
				x += child.sizeDelta.x + m_Spacing;
			}
		}

		public override void SetLayoutVertical() { }
	}

	// Cells left to right, then downward, as many to a row as fit the group's width.
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;

		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		public override void SetLayoutHorizontal() { }

		public override void SetLayoutVertical()
		{
			float width = ((RectTransform)transform).rect.width;
			int perRow = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x) / (m_CellSize.x + m_Spacing.x)));
			List<RectTransform> children = rectChildren;
			for (int i = 0; i < children.Count; i++)
			{
				children[i].sizeDelta = m_CellSize;
				children[i].anchoredPosition = new Vector2((i % perRow) * (m_CellSize.x + m_Spacing.x), -(i / perRow) * (m_CellSize.y + m_Spacing.y));
			}
		}
	}

	public static class LayoutRebuilder
	{
		// Lays out the groups at and under the given rect now.
		public static void MarkLayoutForRebuild(RectTransform rect)
		{
			if (rect == null) return;
			foreach (LayoutGroup g in rect.GetComponentsInChildren<LayoutGroup>())
			{
				g.SetLayoutHorizontal();
				g.SetLayoutVertical();
			}
		}
	}
}
