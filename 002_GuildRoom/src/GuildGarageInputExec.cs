/*
 * Count input of the guild garage. GarageKind says whether items go into the garage (Deposit) or
 * come out of it (Drawer).
 */
public class GuildGarageInputExec : UiPanelControl
{
	public enum GarageKind
	{
		Deposit,
		Drawer,
	}
}
