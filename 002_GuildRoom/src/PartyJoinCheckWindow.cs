using UnityEngine;

public class PartyJoinCheckWindow : UiPanelControl
{
}
