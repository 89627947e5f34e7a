using UnityEngine;

public class CreateSuccessWindow : UiPanelControl
{
}
