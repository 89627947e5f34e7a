/*
 * The paged message box of the tutorial: the same box without a speaker's name, from the
 * tutorial's own prefab.
 */
using UGUI;

public class TutorialPagedMessageWindow : PagedMessageWindow
{
	public new const string ResourcePath = "UGUI/TutorialPagedMessageWindow";

	public static TutorialPagedMessageWindow Create()
	{
		return Setup(UIUtil.CreatePanelUI<TutorialPagedMessageWindow>(ResourcePath, CanvasManager.Layer.TutorialFinger), null, 0f);
	}

	public void SetMessage(string message)
	{
		SetMessageInfo(message, null);
	}
}
