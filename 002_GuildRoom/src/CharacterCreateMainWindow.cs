using UnityEngine;

public class CharacterCreateMainWindow : UiPanelControl
{
}
