// Stand-in for the NGUI UI kit (engine add-on): clipping panels, drag-scrolled lists, scroll bars,
// springs and viewports. Nothing is drawn; positions, clip ranges and scroll values are kept and
// worked out from the children's local positions and (for widgets) sizes.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Clip area: centre x, y and size z (width), w (height) in the panel's local space.
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// Scrolls the panel on its object by moving it and shifting the clip range the opposite way, so the
// clip area stays put on screen and the content slides under it.
public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar verticalScrollBar;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
			return mPanel;
		}
	}

	// Area of the content in the panel's space: every active descendant's position, and for a
	// widget the rectangle it covers (its local scale, placed by its pivot). Scroll bars are not content.
	public Bounds bounds
	{
		get
		{
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			bool first = true;
			Encapsulate(transform, Vector3.zero, Vector3.one, ref b, ref first);
			return b;
		}
	}

	static void Encapsulate(Transform parent, Vector3 offset, Vector3 scale, ref Bounds b, ref bool first)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf || NGUITools.Existing<UIScrollBar>(child.gameObject) != null) continue;
			Vector3 p = offset + Vector3.Scale(scale, child.localPosition);
			Vector3 s = Vector3.Scale(scale, child.localScale);
			UIWidget w = NGUITools.Existing<UIWidget>(child.gameObject);
			if (w != null)
			{
				int px = (int)w.pivot % 3, py = (int)w.pivot / 3;   // 0 left/top, 1 centre, 2 right/bottom
				Vector3 min = new Vector3(p.x - s.x * px * 0.5f, p.y - s.y + s.y * py * 0.5f, p.z);
				Add(ref b, ref first, min);
				Add(ref b, ref first, min + new Vector3(s.x, s.y, 0f));
			}
			else Add(ref b, ref first, p);
			Encapsulate(child, p, s, ref b, ref first);
		}
	}

	static void Add(ref Bounds b, ref bool first, Vector3 p)
	{
		if (first) { b = new Bounds(p, Vector3.zero); first = false; }
		else b.Encapsulate(p);
	}

	public bool shouldMoveVertically { get { return bounds.size.y > panel.clipRange.w; } }

	// Moves the content by a local offset, keeping the clip area where it was on screen.
	void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
	}

	// Places the view at the given fraction (0..1) of the scrollable range on each axis:
	// x 0 is the left end, y 0 the top.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		DisableSpring();
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float top = b.max.y - hy, bottom = b.min.y + hy;
		float cx = (right > left) ? Mathf.Lerp(left, right, x) : cr.x;
		float cy = (top > bottom) ? Mathf.Lerp(top, bottom, y) : cr.y;
		MoveRelative(new Vector3(cr.x - cx, cr.y - cy, 0f));
		if (updateScrollbars) UpdateScrollbars(false);
	}

	public void ResetPosition()
	{
		SetDragAmount(0f, 0f, true);
	}

	// Scroll wheel: a notch moves the content a tenth of the view, within the content.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || !shouldMoveVertically) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float range = b.size.y - cr.w;
		float now = Mathf.Clamp01((b.max.y - (cr.y + cr.w * 0.5f)) / range);
		SetDragAmount(0f, Mathf.Clamp01(now - delta * cr.w * 0.1f / range), true);
	}

	public void DisableSpring()
	{
		SpringPanel sp = NGUITools.Existing<SpringPanel>(gameObject);
		if (sp != null) sp.enabled = false;
	}

	// Sets the scroll bar to where the clip area sits within the content, and its bar size to the
	// part of the content that shows.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		if (verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		float range = b.size.y - cr.w;
		verticalScrollBar.SetValueSilently(range > 0f ? Mathf.Clamp01((b.max.y - (cr.y + cr.w * 0.5f)) / range) : 0f);
		verticalScrollBar.barSize = b.size.y > 0f ? Mathf.Clamp01(cr.w / b.size.y) : 1f;
	}

	// The scroll bar moved: follow it.
	internal void OnScrollBar(UIScrollBar bar)
	{
		if (bar == verticalScrollBar) SetDragAmount(0f, bar.scrollValue, false);
	}
}

// Marks an object whose drags scroll the given panel.
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;
}

// Drags a target object (drag settings; the host does not drag).
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;
	public float scrollWheelFactor;
	public bool restrictWithinPanel;
	public float momentumAmount = 35f;
}

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public UISprite foreground;
	[SerializeField] float mScroll;
	[SerializeField] float mSize = 1f;

	// Part of the content that shows (1: all of it).
	public float barSize { get { return mSize; } set { mSize = Mathf.Clamp01(value); } }

	// 0..1; setting it scrolls the draggable panel that uses this bar.
	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mScroll) return;
			mScroll = v;
			ForceUpdate();
		}
	}

	internal void SetValueSilently(float value) { mScroll = value; }

	// Brings the panels that use this bar to its value.
	public void ForceUpdate()
	{
		foreach (UIDraggablePanel dp in Object.FindObjectsOfType<UIDraggablePanel>())
			if (dp.verticalScrollBar == this) dp.OnScrollBar(this);
	}
}

// The spring that eases a dragged list back into place; the host does not drag, so it only
// holds its switch.
public class SpringPosition : MonoBehaviour { }

public class SpringPanel : MonoBehaviour { }

// Fits a camera's view to the screen area between two corner objects, zoomed by fullSize.
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	public float FullSize { get { return fullSize; } set { fullSize = value; } }

	void LateUpdate()
	{
		Camera cam = NGUITools.Existing<Camera>(gameObject);
		if (cam == null) return;
		if (sourceCamera != null && topLeft != null && bottomRight != null && Screen.width > 0 && Screen.height > 0)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			cam.rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
		}
		cam.orthographicSize = fullSize * cam.rect.height;
	}
}
