using UnityEngine;

public class ChallengeDungeonCreateMenu : UiPanelControl
{
}
