using UnityEngine;

public class OfficialPvTournamentMenuWindow : UiPanelControl
{
}
