using UnityEngine;

public class RecyclePointExec : UiPanelControl
{
}
