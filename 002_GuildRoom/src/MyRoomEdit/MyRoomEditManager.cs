using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MyRoomEdit
{
    public class MyRoomEditManager
    {
    }
}
