using UnityEngine;

public class LeagueResultWindow : UiPanelControl
{
}
