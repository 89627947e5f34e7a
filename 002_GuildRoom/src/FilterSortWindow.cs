using UnityEngine;

public class FilterSortWindow : UiPanelControl
{
}
