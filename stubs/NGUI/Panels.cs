// Stand-in for the NGUI UI kit (engine add-on): clipping panels, drag-scrolled lists, scroll bars,
// springs and viewports. Nothing is drawn; positions, clip ranges and scroll values are kept and
// worked out from the children's local positions.
using System;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// Clip area: centre x, y and size z (width), w (height) in the panel's local space.
	[SerializeField] Vector4 mClipRange = Vector4.zero;

	public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

// Scrolls the panel on its object by moving it and shifting the clip range the opposite way, so the
// clip area stays put and the content slides under it.
public class UIDraggablePanel : MonoBehaviour
{
	public UIScrollBar horizontalScrollBar;
	public UIScrollBar verticalScrollBar;
	public float scrollWheelFactor;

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

	// Area of the content in the panel's space: the local positions of every descendant.
	public Bounds bounds
	{
		get
		{
			Bounds b = new Bounds(Vector3.zero, Vector3.zero);
			bool first = true;
			Encapsulate(transform, Vector3.zero, ref b, ref first);
			return b;
		}
	}

	static void Encapsulate(Transform parent, Vector3 offset, ref Bounds b, ref bool first)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			Vector3 p = offset + child.localPosition;
			if (first) { b = new Bounds(p, Vector3.zero); first = false; }
			else b.Encapsulate(p);
			Encapsulate(child, p, ref b, ref first);
		}
	}

	public bool shouldMoveHorizontally { get { return bounds.size.x > panel.clipRange.z; } }
	public bool shouldMoveVertically { get { return bounds.size.y > panel.clipRange.w; } }

	// Moves the content by a local offset, keeping the clip area where it was on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector4 cr = panel.clipRange;
		cr.x -= relative.x;
		cr.y -= relative.y;
		panel.clipRange = cr;
		UpdateScrollbars(false);
	}

	// Places the view at the given fraction (0..1) of the scrollable range on each axis.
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

	// Scroll wheel: moves along the axis that can move, in steps of the wheel factor.
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		float step = delta * (scrollWheelFactor != 0f ? scrollWheelFactor : 1f) * 100f;
		if (shouldMoveVertically) MoveRelative(new Vector3(0f, -step, 0f));
		else if (shouldMoveHorizontally) MoveRelative(new Vector3(step, 0f, 0f));
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	// Sets each scroll bar's value to where the clip area sits within the content.
	public void UpdateScrollbars(bool recalculateBounds)
	{
		Bounds b = bounds;
		Vector4 cr = panel.clipRange;
		if (verticalScrollBar != null)
		{
			float range = b.size.y - cr.w;
			verticalScrollBar.SetValueSilently(range > 0f ? Mathf.Clamp01((b.max.y - (cr.y + cr.w * 0.5f)) / range) : 0f);
		}
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - cr.z;
			horizontalScrollBar.SetValueSilently(range > 0f ? Mathf.Clamp01(((cr.x - cr.z * 0.5f) - b.min.x) / range) : 0f);
		}
	}

	// A scroll bar moved: follow it.
	internal void OnScrollBar(UIScrollBar bar)
	{
		if (bar == verticalScrollBar) SetDragAmount(0f, bar.scrollValue, false);
		else if (bar == horizontalScrollBar) SetDragAmount(bar.scrollValue, 0f, false);
	}
}

// Marks an object whose drags scroll the given panel.
public class UIDragPanelContents : MonoBehaviour
{
	public UIDraggablePanel draggablePanel;

	void OnScroll(float delta)
	{
		if (enabled && draggablePanel != null) draggablePanel.Scroll(delta);
	}
}

// Drags a target object.
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = Vector3.one;
	public float scrollWheelFactor;
	public bool restrictWithinPanel;
	public float momentumAmount = 35f;

	void OnDrag(Vector2 delta)
	{
		if (!enabled || target == null) return;
		target.localPosition += Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
	}
}

public class UIScrollBar : MonoBehaviour
{
	public UISprite background;
	public UISprite foreground;
	[SerializeField] float mScroll;
	[SerializeField] float mSize = 1f;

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

	public void ForceUpdate()
	{
		foreach (UIDraggablePanel dp in UnityEngine.Object.FindObjectsOfType<UIDraggablePanel>())
			if (dp.verticalScrollBar == this || dp.horizontalScrollBar == this) dp.OnScrollBar(this);
	}
}

// Moves its object's local position toward a target, faster the further it is, then stops.
public class SpringPosition : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		transform.localPosition = Vector3.Lerp(transform.localPosition, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((transform.localPosition - target).sqrMagnitude < 0.0001f)
		{
			transform.localPosition = target;
			enabled = false;
		}
	}
}

// Springs a draggable panel to a target local position, shifting its clip range to match.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * Time.deltaTime));
		if ((after - target).sqrMagnitude < 0.0001f) { after = target; enabled = false; }
		UIDraggablePanel dp = GetComponent<UIDraggablePanel>();
		if (dp != null) dp.MoveRelative(after - before);
		else transform.localPosition = after;
	}
}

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
		Camera cam = GetComponent<Camera>();
		if (cam == null) return;
		cam.orthographicSize = fullSize * cam.rect.height;
	}
}
