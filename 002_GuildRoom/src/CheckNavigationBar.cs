using UnityEngine;

public class CheckNavigationBar : MonoBehaviour
{
}
