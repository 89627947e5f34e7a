using UnityEngine;

public class UISoundButton : MonoBehaviour
{
}
