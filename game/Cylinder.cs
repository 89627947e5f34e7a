/*
 * Upright hit cylinder of a character: centre, radius and half height. isHit tells whether another
 * character standing at a position, with its own radius and height, overlaps it (the cylinder's
 * radius may be scaled first).
 */
using UnityEngine;

public class Cylinder
{
    public Vector3 Center;
    public float Radius;
    public float HalfHeight;
    /// <summary>Index of the damage area this cylinder was made from.</summary>
    public int Index;

    public Cylinder(Vector3 center, float radius, float halfHeight, int index)
    {
        Center = center;
        Radius = radius;
        HalfHeight = halfHeight;
        Index = index;
    }

    public bool isHit(Vector3 position, float radius, float height)
    {
        return isHit(1f, position, radius, height);
    }

    /// <summary>position is the other's foot point; it spans position.y .. position.y + height.</summary>
    public bool isHit(float radiusScale, Vector3 position, float radius, float height)
    {
        float dx = position.x - Center.x;
        float dz = position.z - Center.z;
        float r = Radius * radiusScale + radius;
        if (dx * dx + dz * dz > r * r)
        {
            return false;
        }
        return position.y <= Center.y + HalfHeight && position.y + height >= Center.y - HalfHeight;
    }
}
