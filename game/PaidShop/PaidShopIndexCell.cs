/*
 * Defines a MonoBehaviour whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PaidShop
{
    public class PaidShopIndexCell : MonoBehaviour
    {
        void Start()
        {
            
        }

        void Update()
        {

        }
    }
}
