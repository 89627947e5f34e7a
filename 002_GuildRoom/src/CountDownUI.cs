using UnityEngine;

public class CountDownUI : UiPanelControl
{
}
