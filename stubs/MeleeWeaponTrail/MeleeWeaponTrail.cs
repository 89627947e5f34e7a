// Stand-in for the Melee Weapon Trail effect component (an outside effects package on the weapon
// models): no trail is drawn; it keeps whether the trail is in use.
using UnityEngine;

public class MeleeWeaponTrail : MonoBehaviour
{
    public bool Use { get; set; }
}
