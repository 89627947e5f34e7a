using UnityEngine;

public class CreateItemSelectWindow : UiPanelControl
{
}
