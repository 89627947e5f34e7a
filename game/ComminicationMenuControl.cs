/*
 * The menu opened on another player (prefabs "ui/ComminicationMenu", "ui/Party/PartyComminicationMenu"):
 * it knows the player it is for (name, seat, number); its close and back buttons close it.
 */
using UnityEngine;

public class ComminicationMenuControl : UiPanelControl
{
    public string targetPcName;
    public SeatNo targetPcSeatId;
    public int targetPcPlayerNo;

    public override void OnChildClick(GameObject component)
    {
        if (component.name.Contains("Close") || component.name.Contains("Back"))
        {
            Destroy(gameObject);
        }
    }
}
