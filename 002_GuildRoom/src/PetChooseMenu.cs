using UnityEngine;

public class PetChooseMenu : UiPanelControl
{
}
