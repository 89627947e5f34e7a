using UnityEngine;

public class ChallengeDungeonMenuBar : MonoBehaviour
{
}
