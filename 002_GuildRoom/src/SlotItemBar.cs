using UnityEngine;

public class SlotItemBar : MonoBehaviour
{
}
