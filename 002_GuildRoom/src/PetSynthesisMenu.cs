using UnityEngine;

public class PetSynthesisMenu : UiPanelControl
{
}
