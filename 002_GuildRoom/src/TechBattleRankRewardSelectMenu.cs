using UnityEngine;

public class TechBattleRankRewardSelectMenu : UiPanelControl
{
}
