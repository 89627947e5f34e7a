using UnityEngine;

public class TechBattleRoomCreateMenu : UiPanelControl
{
}
