/*
 * Copper coin gacha screen. LineupBarKind says what a lineup bar shows: a usable item, a weapon
 * or armour, an avatar, or a pet.
 */
public class CopperCoinGashaWindow : UiPanelControl
{
	public enum LineupBarKind
	{
		USE_ITEM,
		WAPON_ARMOR,
		AVATER,
		PET,
	}
}
