using UnityEngine;

public class OfficialPvTeamInfoWindow : UiPanelControl
{
}
