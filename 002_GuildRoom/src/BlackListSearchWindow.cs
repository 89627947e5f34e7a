using UnityEngine;

public class BlackListSearchWindow : UiPanelControl
{
}
