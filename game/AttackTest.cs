/*
 * Debug aid on the GameSystem object ("GameSystem/AttackTest"): the sphere prefab used to show
 * characters' hit areas when hit areas are drawn for testing.
 */
using UnityEngine;

public class AttackTest : MonoBehaviour
{
    public GameObject prefabBlueSphere;
}
