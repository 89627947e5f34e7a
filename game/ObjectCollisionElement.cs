/*
 * One collision row: an id, a friend_collision flag and a Vector2 shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class ObjectCollisionElement
{
    public int id;
    public bool friend_collision;
    public UnityEngine.Vector2 shape;
}
