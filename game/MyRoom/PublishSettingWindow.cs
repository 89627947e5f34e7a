/*
 * The publish setting window of a player's own room. The program names it only as what
 * IPublishSettingWindowBuilder hands back, so it holds no members of its own yet.
 */
namespace MyRoom
{
	public class PublishSettingWindow : UiPanelControl
	{
	}
}
