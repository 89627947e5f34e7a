using UnityEngine;

public class PartyJoinCheckWithMemberWindow : UiPanelControl
{
}
