using UnityEngine;

public class JobChangeButtonPanel : UiPanelControl
{
}
