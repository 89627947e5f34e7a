/*
 * The window where materials are chosen before furniture is made; its furniture create panel is
 * part of the prefab.
 */
namespace GuildRoom
{
	public class MaterialSelectWindow : UiPanelControl
	{
	}
}
