using UnityEngine;

public class JobDescriptionPanel : UiPanelControl
{
}
