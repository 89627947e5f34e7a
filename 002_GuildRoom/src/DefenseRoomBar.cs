using UnityEngine;

public class DefenseRoomBar : MonoBehaviour
{
}
