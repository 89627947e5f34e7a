using UnityEngine;

public class LimitLvInput : MonoBehaviour
{
}
