using UnityEngine;

public class OfficialPvParticipationMenuWindow : UiPanelControl
{
}
