using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectCollisionElement
{
    public bool friend_collision;
    public int shape;
}
