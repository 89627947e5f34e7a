using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Effect
{
    public class LowerBodyEffectController
    {
    }
}
