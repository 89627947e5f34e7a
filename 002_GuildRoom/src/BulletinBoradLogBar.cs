using UnityEngine;

public class BulletinBoradLogBar : MonoBehaviour
{
}
