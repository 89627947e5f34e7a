using UnityEngine;

public class UnitCampaignBar : MonoBehaviour
{
}
