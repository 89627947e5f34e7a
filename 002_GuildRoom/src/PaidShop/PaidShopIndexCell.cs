using UnityEngine;
using UnityEngine.UI;
using Tacticsoft;
using FoodParadise;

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
