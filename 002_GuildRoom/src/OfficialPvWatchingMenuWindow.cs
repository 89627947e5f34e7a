using UnityEngine;

public class OfficialPvWatchingMenuWindow : UiPanelControl
{
}
