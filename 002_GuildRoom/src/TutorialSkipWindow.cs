using UnityEngine;

public class TutorialSkipWindow : UiPanelControl
{
}
