/*
 * Marks a type-select bar with the enhancement element it stands for; null means the "none"
 * option.
 */
using UnityEngine;

public class EquipTypeEnhanceTypeSelectBar : MonoBehaviour {

    public ItemTypeEnhanceElement ItemTypeEnhanceElement {set; get;}

}
