using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PaidShop
{
    public class PaidShopManager
    {
    }
}
