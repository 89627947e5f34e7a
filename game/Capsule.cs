/*
 * The volume a moving character sweeps in one step: a capsule from its centre along its velocity,
 * as thick as half its height. Hit tells whether a sphere touches it. Reused through Reset.
 */
using UnityEngine;

public class Capsule
{
    public Vector3 Start;
    public Vector3 End;
    public float Radius;

    public Capsule(Vector3 center, Vector3 velocity, float height)
    {
        Reset(center, velocity, height);
    }

    public Capsule Reset(Vector3 center, Vector3 velocity, float height)
    {
        Start = center;
        End = center + velocity;
        Radius = height * 0.5f;
        return this;
    }

    public bool Hit(Sphere3 sphere)
    {
        Vector3 seg = End - Start;
        float len2 = Vector3.Dot(seg, seg);
        float t = len2 > 0f ? Mathf.Clamp01(Vector3.Dot(sphere.Center - Start, seg) / len2) : 0f;
        Vector3 closest = Start + seg * t;
        float r = Radius + sphere.Radius;
        return (sphere.Center - closest).sqrMagnitude <= r * r;
    }
}
