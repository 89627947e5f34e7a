using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UGUI
{
    public class FadeView : MonoBehaviour
    {
    }
}
