using UnityEngine;

public class PlayerInfoBar : MonoBehaviour
{
}
