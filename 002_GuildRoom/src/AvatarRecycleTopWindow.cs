using UnityEngine;

public class AvatarRecycleTopWindow : UiPanelControl
{
}
