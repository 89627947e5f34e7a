using UnityEngine;

public class TutorialMovieMenu : UiPanelControl
{
}
