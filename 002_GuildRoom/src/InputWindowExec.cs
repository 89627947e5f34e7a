using UnityEngine;

public class InputWindowExec : UiPanelControl
{
}
