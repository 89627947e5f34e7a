/*
 * A component that only carries one ElementCaseManager.CostItemInfo value for other code to set
 * and read.
 */
using UnityEngine;

public class ElementCaseCostItemInfoBar : MonoBehaviour 
{
	public ElementCaseManager.CostItemInfo CostItemInfo { get; set; }
}
