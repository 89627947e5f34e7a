// Stand-in for the engine's UI package (UnityEngine.UI): layout groups. They place their active
// children one after another (or in grid cells) by the children's sizes and the spacing.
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
					if (rt != null && rt.gameObject.activeInHierarchy) list.Add(rt);
				}
				return list;
			}
		}

		public abstract void SetLayoutHorizontal();
		public abstract void SetLayoutVertical();

		protected override void OnEnable()
		{
			base.OnEnable();
			SetLayoutHorizontal();
			SetLayoutVertical();
		}
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		// Lays the children along one axis: x grows rightward, y downward.
		protected void SetChildrenAlongAxis(int axis)
		{
			float pos = 0f;
			foreach (RectTransform child in rectChildren)
			{
				Vector2 p = child.anchoredPosition;
				if (axis == 0) { p.x = pos; pos += child.sizeDelta.x + m_Spacing; }
				else { p.y = -pos; pos += child.sizeDelta.y + m_Spacing; }
				child.anchoredPosition = p;
			}
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0); }
		public override void SetLayoutVertical() { }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override void SetLayoutHorizontal() { }
		public override void SetLayoutVertical() { SetChildrenAlongAxis(1); }
	}

	// Cells of cellSize left to right, then downward, as many per row as fit the group's width.
	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }

		public override void SetLayoutHorizontal() { }

		public override void SetLayoutVertical()
		{
			RectTransform self = transform as RectTransform;
			float width = self != null ? self.rect.width : 0f;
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
				if (!g.IsActive()) continue;
				g.SetLayoutHorizontal();
				g.SetLayoutVertical();
			}
		}
	}
}
