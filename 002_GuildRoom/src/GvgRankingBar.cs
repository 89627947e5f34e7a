using UnityEngine;

public class GvgRankingBar : MonoBehaviour
{
}
