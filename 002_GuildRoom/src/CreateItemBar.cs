using UnityEngine;

public class CreateItemBar : MonoBehaviour
{
}
