using UnityEngine;

namespace FurnitureControl
{
    /// <summary>The root of the furniture control screens that a UIClientBuilder puts together.</summary>
    public class UIClient : MonoBehaviour
    {
    }
}
