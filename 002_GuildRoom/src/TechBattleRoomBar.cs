using UnityEngine;

public class TechBattleRoomBar : MonoBehaviour
{
}
