using UnityEngine;

public class ProductItemBar : MonoBehaviour
{
}
