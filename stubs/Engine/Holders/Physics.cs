// Stand-in for the game engine's physics (UnityEngine.Physics, Collider, BoxCollider, CharacterController,
// RaycastHit, LayerMask): there is no physics world; colliders keep what is set, ray casts hit the box
// colliders of the layers asked (a placeholder map's ground), CharacterController.Move moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Below = 4 }

    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    /// <summary>Moves by what it is given (no world to collide with); isGrounded when it last moved down or not at all.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float slopeLimit { get; set; } = 45f;
        public float stepOffset { get; set; } = 0.3f;
        public float minMoveDistance { get; set; } = 0.001f;
        public Vector3 velocity { get; private set; }
        public bool isGrounded { get; private set; } = true;
        public CollisionFlags collisionFlags { get; private set; }
        public CollisionFlags Move(Vector3 motion)
        {
            if (motion.magnitude >= minMoveDistance) transform.position += motion;
            velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
            isGrounded = motion.y <= 0f;
            collisionFlags = isGrounded ? CollisionFlags.Below : CollisionFlags.None;
            return collisionFlags;
        }
    }

    public static class Physics
    {
        /// <summary>The nearest active box collider on a layer of layerMask that the ray meets within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            var dir = direction.normalized;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                Vector3 half = Vector3.Scale(box.size, box.transform.lossyScale) * 0.5f, c = box.transform.position + box.center;
                float near = 0f, far = maxDistance;
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (Mathf.Abs(dir[a]) < 1e-6f) { if (Mathf.Abs(origin[a] - c[a]) > half[a]) near = far + 1f; continue; }
                    float t1 = (c[a] - half[a] - origin[a]) / dir[a], t2 = (c[a] + half[a] - origin[a]) / dir[a];
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near > far || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { point = origin + dir * near, distance = near, collider = box };
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
    }
}
