using UnityEngine;

public class AchieveAllGainResultMenu : UiPanelControl
{
}
