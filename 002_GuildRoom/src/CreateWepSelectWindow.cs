using UnityEngine;

public class CreateWepSelectWindow : UiPanelControl
{
}
