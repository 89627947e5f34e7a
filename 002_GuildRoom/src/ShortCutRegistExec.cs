using UnityEngine;

public class ShortCutRegistExec : UiPanelControl
{
}
