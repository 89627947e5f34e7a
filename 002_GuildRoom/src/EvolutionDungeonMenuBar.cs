using UnityEngine;

public class EvolutionDungeonMenuBar : MonoBehaviour
{
}
