using UnityEngine;

public class GvgRanking : UiPanelControl
{
}
