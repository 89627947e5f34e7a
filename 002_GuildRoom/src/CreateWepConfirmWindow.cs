using UnityEngine;

public class CreateWepConfirmWindow : UiPanelControl
{
}
