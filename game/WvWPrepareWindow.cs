/*
 * WvW preparation window. eGroupKind names the three armies of the world war.
 */
public class WvWPrepareWindow : UiPanelControl
{
	public enum eGroupKind
	{
		Red,
		Blue,
		Green,
	}
}
