/*
 * A window that lies over all others (OK and progress prompts). While one is alive, isExist is
 * true, and the windows beneath ignore the back key. Reset forgets them all, when the UI is torn
 * down.
 */
using System.Collections.Generic;

public class OverlayUiPanelControl : UiPanelControl
{
	static readonly List<OverlayUiPanelControl> s_overlays = new List<OverlayUiPanelControl>();

	/// <summary>重ね表示のウィンドウが存在するか</summary>
	public static bool isExist
	{
		get
		{
			// 破棄済みのものは除く
			s_overlays.RemoveAll(overlay => overlay == null);
			return s_overlays.Count > 0;
		}
	}

	public static void Reset()
	{
		s_overlays.Clear();
	}

	protected override void Awake()
	{
		base.Awake();
		s_overlays.Add(this);
	}
}
