using UnityEngine;

public class ChallengeDungeonJudgeWindow : UiPanelControl
{
}
