/*
 * Holds one crystal case cost entry for a bar to use.
 */
using UnityEngine;


public class CrystalCaseCostItemInfoBar : MonoBehaviour
{
	public CrystalCaseManager.CostItemInfo CostItemInfo { get; set; }

}
