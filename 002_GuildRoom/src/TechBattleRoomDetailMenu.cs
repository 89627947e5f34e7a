using UnityEngine;

public class TechBattleRoomDetailMenu : UiPanelControl
{
}
