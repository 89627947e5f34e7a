// Stand-in for the NGUI UI kit (engine add-on): the UI root, the UI camera that routes input, and
// anchors. Input routing itself is the engine stand-in's (a host tap sends "OnClick").
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	public LayerMask eventReceiverMask = -1;

	Camera mCam;
	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	// The first enabled UI camera's Camera.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in mList) if (c != null && c.enabled && c.gameObject.activeInHierarchy && c.cachedCamera != null) return c.cachedCamera;
			return null;
		}
	}

	// The camera the current event came through; taps come through the main UI camera.
	public static Camera currentCamera { get { return mainCamera; } }

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }
}

// Keeps its object at a side of the screen or of a container.
public class UIAnchor : MonoBehaviour
{
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
}
