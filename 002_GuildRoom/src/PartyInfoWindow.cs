/*
 * The party menu's party information window (ui/PartyWindow/PartyInfoWindow). The party window
 * manager creates it with the other party windows and destroys it with them; nothing else of it
 * is called.
 */
public class PartyInfoWindow : UiPanelControl
{
}
