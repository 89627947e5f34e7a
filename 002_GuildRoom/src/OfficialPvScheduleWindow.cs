using UnityEngine;

public class OfficialPvScheduleWindow : UiPanelControl
{
}
