using UnityEngine;

public class MaterialSelectItemDetailWindow : UiPanelControl
{
}
