using UnityEngine;

public class PartyInfoWindow : UiPanelControl
{
}
