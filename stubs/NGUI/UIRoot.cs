// Stand-in for the NGUI UI kit (engine add-on): the UI root, the UI camera that routes input, and
// anchors. Input routing itself is the engine stand-in's (a host tap sends "OnClick").
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour { }

public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> mList = new List<UICamera>();

	public LayerMask eventReceiverMask = -1;

	// The Camera of the first active UI camera.
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in mList)
			{
				if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) continue;
				Camera cam = NGUITools.Existing<Camera>(c.gameObject);
				if (cam != null) return cam;
			}
			return null;
		}
	}

	// The camera the current event came through: taps come through the main UI camera.
	public static Camera currentCamera { get { return mainCamera; } }

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }
}

// Keeps its object at a side of the screen (the camera it measures the screen with).
public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
